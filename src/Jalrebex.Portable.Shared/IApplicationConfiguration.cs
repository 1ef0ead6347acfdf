/*
 * Pairs a token with ApplicationConfigurationSettings and lets callers check the pair through
 * IsValid.
 */
using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.Structures;

namespace Jalrebex.Portable.Shared
{
    public interface IApplicationConfiguration 
    {
        [DataMember] string Token { get; set; }

        [DataMember] ApplicationConfigurationSettings Settings { get; set; }
       
        bool IsValid();
    }
}
