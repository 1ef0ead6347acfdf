/*
 * Serializable wrapper around a ResultCollection; the collection is not created by default, so it
 * stays null until set.
 */
using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.Structures;

#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Structures
{
    [DataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class Response : ICanSerialize
    {
        [DataMember]
        public ResultCollection ResultCollection { get; set; }
    }
}
