/*
 * Serializable string key and value, gathered by KeyPairCollection.
 */
#pragma warning disable 1591
using System.Runtime.Serialization;

namespace Jalrebex.Portable.Shared.Structures
{
    /// <summary>
    /// Unlike PropertyValue, it does not implement ICanSerialize.
    /// </summary>
    [DataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class KeyPair
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
