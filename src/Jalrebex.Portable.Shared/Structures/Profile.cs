/*
 * Serializable user profile implementing IProfile, extended with an id, last sync time, contact
 * details and a token. Clone copies values onto an instance the caller supplies, and AreEqual
 * compares only the connection and sign-in fields, so the two methods work on different subsets of
 * the data.
 */
using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.Structures;
using Jalrebex.Portable.Shared.UserCredentials;

#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Structures
{
    /// <summary>
    /// No namespace is given, so the serializer's default namespace, derived from the CLR
    /// namespace, applies instead of Global's.
    /// </summary>
    [DataContract]
    public class Profile : IProfile
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string Domain { get; set; }

        [DataMember]
        public string Server { get; set; }

        [DataMember]
        public string DocumentsConfigName { get; set; }

        [DataMember]
        public string LastSync { get; set; }

        [DataMember]
        public string Service { get; set; }

        [DataMember]
        public string AsUser { get; set; }

        [DataMember]
        public bool Valid { get; set; }

        [DataMember]
        public bool Verified { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Company { get; set; }

        [DataMember]
        public string ContactNumber { get; set; }

        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public string Token { get; set; }

        /// <summary>
        /// Overwrites target with every data member except Id and Verified, then returns the same
        /// target so calls can chain. A null target throws NullReferenceException at the first
        /// assignment.
        /// </summary>
        public Profile Clone(Profile target)
        {
            target.AsUser = AsUser;
            target.DocumentsConfigName = DocumentsConfigName;
            target.Domain = Domain;
            target.LastSync = LastSync;
            target.Password = Password;
            target.Service = Service;
            target.Server = Server;
            target.UserName = UserName;
            target.Valid = Valid;
            target.FirstName = FirstName;
            target.LastName = LastName;
            target.Company = Company;
            target.ContactNumber = ContactNumber;
            target.EmailAddress = EmailAddress;
            target.Token = Token;
            return target;
        }

        /// <summary>
        /// Compares DocumentsConfigName, Domain, Password, Service, Server and UserName with
        /// ordinal, case-sensitive string equality and returns false at the first difference.
        /// Names, email, token, id and flags are ignored, so two profiles that differ only in Token
        /// count as equal. Domain "Corp" against "corp" returns false. A null argument throws, and
        /// two null fields compare equal, but null and empty do not.
        /// </summary>
        public static bool AreEqual(Profile source, Profile other)
        {
            if (source.DocumentsConfigName != other.DocumentsConfigName)
                return false;

            if (source.Domain != other.Domain)
                return false;

            if (source.Password != other.Password)
                return false;

            if (source.Service != other.Service)
                return false;

            if (source.Server != other.Server)
                return false;

            if (source.UserName != other.UserName)
                return false;

            return true;
        }
    }
}
