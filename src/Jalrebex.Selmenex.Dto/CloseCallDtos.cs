/*
 * Wraps a list of close calls for serialization, exposing CloseCalls as its single data member.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Dto
{
    [DataContract(Namespace = "http://selmenex.webservice.example/dto")]
    public class CloseCallDtos
    {
        [DataMember]
        public List<CloseCallDto> CloseCalls { get; set; }
    }
}
