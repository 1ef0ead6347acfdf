/*
 * Serializable product name and version pair in the shared data-contract namespace; the version is
 * free text and is not parsed.
 */
using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.Structures;

#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Structures
{
    [DataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class SystemInfo : ICanSerialize
    {
        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string Product { get; set; }
    }
}
