/*
 * Serializable key and value strings implementing IPropertyValue; IApplicationConfigurationSetting
 * lists these as service entries.
 */
using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.interfaces;
using Jalrebex.Portable.Shared.Structures;

#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Structures
{
    /// <summary>
    /// Same shape as KeyPair but also marked ICanSerialize.
    /// </summary>
    [DataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class PropertyValue : ICanSerialize, IPropertyValue
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
