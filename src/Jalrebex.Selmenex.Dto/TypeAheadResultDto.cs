/*
 * Shapes one type-ahead suggestion. The serialized member names are fixed as "id" and "label"
 * whatever the property names are.
 */
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Dto
{
    /// <summary>
    /// With no Namespace given, the contract takes a default namespace derived from the CLR
    /// namespace, not Global's.
    /// </summary>
    [DataContract]
    public class TypeAheadResultDto
    {
        [DataMember(Name = "id")]
        public string Identity { get; set; }

        [DataMember(Name = "label")]
        public string Description { get; set; }
    }
}
