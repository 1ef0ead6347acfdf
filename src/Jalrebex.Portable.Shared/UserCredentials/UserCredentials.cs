/*
 * Serializable user name, password, domain and locale. IsValid needs a user name and a password
 * that are neither null nor whitespace; Domain and Locale may be empty.
 */
using System.Runtime.Serialization;

namespace Jalrebex.Portable.Shared.UserCredentials
{
    [DataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class UserCredentials : IUserCredentials
    {
        [DataMember] public string UserName { get; set; }

        [DataMember] public string Password { get; set; }

        [DataMember] public string Domain { get; set; }

        [DataMember] public string Locale { get; set; }

        public bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password);
        }
    }
}
