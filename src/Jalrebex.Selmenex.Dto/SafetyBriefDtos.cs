/*
 * Wraps a list of safety briefs for serialization, exposing SafetyBriefs as its single data
 * member.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Dto
{
    [DataContract(Namespace = "http://selmenex.webservice.example/dto")]
    public class SafetyBriefDtos
    {
        [DataMember]
        public List<SafetyBriefDto> SafetyBriefs { get; set; }
    }
}
