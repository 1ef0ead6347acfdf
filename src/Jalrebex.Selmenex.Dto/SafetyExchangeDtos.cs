/*
 * Wraps a list of safety exchanges for serialization, exposing SafetyExchanges as its single data
 * member.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Dto
{
    
    [DataContract(Namespace = "http://selmenex.webservice.example/dto")]
    public class SafetyExchangeDtos
    {
        
        [DataMember]
        public List<SafetyExchangeDto> SafetyExchanges { get; set; }
    }
}
