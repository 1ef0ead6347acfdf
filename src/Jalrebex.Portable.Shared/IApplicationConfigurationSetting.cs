/*
 * Describes one server endpoint setting: server type, protocol, host, web application, base URL,
 * role and authentication type, plus service entries, with ToUri to produce its address.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.Structures;

namespace Jalrebex.Portable.Shared
{
    public interface IApplicationConfigurationSetting 
    {
        [DataMember] string ServerType { get; set; }

        [DataMember] string Protocol { get; set; }  

        [DataMember] string Host { get; set; }

        [DataMember] string WebApplication { get; set; }

        [DataMember] string BaseUrl { get; set; }

        [DataMember] string Role { get; set; }

        [DataMember] AuthenticationType AppAuthenticationType { get; set; }

        string ToUri();

        /// <summary>
        /// Each entry is a PropertyValue key and value pair.
        /// </summary>
        [DataMember] List<PropertyValue> WebServiceApplicationServices { get; set; }
    }
}
