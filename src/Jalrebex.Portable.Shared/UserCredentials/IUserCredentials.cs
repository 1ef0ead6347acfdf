/*
 * Serializable sign-in credentials with user name, password, domain and locale, plus an IsValid
 * check that implementers define.
 */
using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.Structures;

namespace Jalrebex.Portable.Shared.UserCredentials
{
    public interface IUserCredentials : ICanSerialize
    {
        [DataMember]
        string UserName { get; set; }

        [DataMember]
        string Password { get; set; }

        [DataMember]
        string Domain { get; set; }

        [DataMember]
        string Locale { get; set; }

        bool IsValid();
    }
}
