/*
 * Wraps a list of innovations for serialization, exposing Innovations as its single data member.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Dto
{
    [DataContract(Namespace = "http://selmenex.webservice.example/dto")]
    public class InnovationDtos
    {
        [DataMember]
        public List<InnovationDto> Innovations { get; set; }
    }
}
