/*
 * Wraps a list of starter briefs for serialization, exposing StarterBriefs as its single data
 * member.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Dto
{
    [DataContract(Namespace = "http://selmenex.webservice.example/dto")]
    public class StarterBriefDtos
    {
        [DataMember]
        public List<StarterBriefDto> StarterBriefs { get; set; }
    }
}
