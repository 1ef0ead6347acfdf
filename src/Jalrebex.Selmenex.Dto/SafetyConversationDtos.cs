/*
 * Wraps a list of safety conversations in one data contract under the shared namespace, so the
 * list can be serialized as a single object.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Dto
{
    [DataContract(Namespace = Global.DataContractNamespace)]
    public class SafetyConversationDtos
    {
        [DataMember]
        public List<SafetyConversationDto> SafetyConversations { get; set; }
    }
}
