/*
 * Serializable implementation of IDescribedEntity whose identity and description are both data
 * members in the shared namespace.
 */
using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.Structures;

#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Structures
{
    [DataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class DescribedEntity : ICanSerialize, IDescribedEntity
    {
        [DataMember]
        public string Identity { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
