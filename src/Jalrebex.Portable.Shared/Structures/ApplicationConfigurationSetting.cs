/*
 * Serializable description of one server endpoint: scheme, host, web application, base URL, role,
 * authentication type and a list of service property values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrebex.Portable.Shared.Structures
{
    [DataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class ApplicationConfigurationSetting : IApplicationConfigurationSetting
    {
        [DataMember] public string ServerType { get; set; }

        [DataMember] public string Protocol { get; set; }

        [DataMember] public string Host { get; set; }

        [DataMember] public string WebApplication { get; set; }

        [DataMember] public string BaseUrl { get; set; }

        [DataMember] public string Role { get; set; }

        [DataMember] public AuthenticationType AppAuthenticationType { get; set; }

        [DataMember] public List<PropertyValue> WebServiceApplicationServices { get; set; }

        public string ToUri()
        {
            return $"{Protocol}://{Host}/{WebApplication}";
        }
    }
}
