/*
 * Serializable configuration holding a token and a list of settings; IsValid requires the list to
 * be non-null and non-empty and ignores Token, so a configuration with no token still passes.
 */
using System.Runtime.Serialization;

namespace Jalrebex.Portable.Shared.Structures
{
    [DataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class ApplicationConfiguration : IApplicationConfiguration
    {
        [DataMember] public string Token { get; set; }

        [DataMember] public ApplicationConfigurationSettings Settings { get; set; }

        public bool IsValid()
        {
            return Settings != null && Settings.Count > 0;
        }
    }
}
