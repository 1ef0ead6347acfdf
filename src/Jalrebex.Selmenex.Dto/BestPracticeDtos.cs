/*
 * Wraps a list of best-practice reports for serialization, with BestPractices as the single data
 * member.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Dto
{
    [DataContract(Namespace = "http://selmenex.webservice.example/dto")]
    public class BestPracticeDtos
    {
        [DataMember]
        public List<BestPracticeDto> BestPractices { get; set; }
    }
}
