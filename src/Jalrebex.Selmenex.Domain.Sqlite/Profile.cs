/*
 * Defines the SQLite row for a user profile, holding sign-in details, contact data, a token and
 * the last sync time. Clone copies a profile's values into another instance. AreEqual compares
 * only the fields that identify the connection. Any new property must also be added to Clone, or
 * copies will silently lose it.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;
    using System;

    public class Profile {
        #region Constructors

        public Profile() {
        }

        #endregion Constructors

        #region Properties

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public string UserName { get; set; }

        public string Domain { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so a profile that has never synced holds DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime LastSync { get; set; }

        public string Service { get; set; }

        public string Server { get; set; }

        public string AsUser { get; set; }

        public bool Valid { get; set; }

        public bool Verified { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Company { get; set; }

        public string ContactNumber { get; set; }

        public string EmailAddress { get; set; }

        public string Token { get; set; }

        public string DocumentsConfigName { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Copies all 17 properties, Id included, into the caller's object and returns that same
        /// object rather than a new one. This makes it usable for refreshing an instance that is
        /// already bound elsewhere. A null target throws a NullReferenceException on the first
        /// assignment.
        /// </summary>
        public Profile Clone(Profile target) {
            target.Id = this.Id;
            target.AsUser = this.AsUser;
            target.Domain = this.Domain;
            target.LastSync = this.LastSync;
            target.Password = this.Password;
            target.Service = this.Service;
            target.Server = this.Server;
            target.UserName = this.UserName;
            target.Valid = this.Valid;
            target.FirstName = this.FirstName;
            target.LastName = this.LastName;
            target.Company = this.Company;
            target.ContactNumber = this.ContactNumber;
            target.EmailAddress = this.EmailAddress;
            target.Token = this.Token;
            target.Verified = this.Verified;
            target.DocumentsConfigName = this.DocumentsConfigName;
            return target;
        }

        /// <summary>
        /// Compares only Domain, Password, Service, Server and UserName, using case-sensitive
        /// ordinal string equality. Two nulls count as equal. Id, Token, names, flags and LastSync
        /// are ignored, so profiles differing only in those fields are treated as equal. A null
        /// argument throws a NullReferenceException.
        /// </summary>
        public static bool AreEqual(Profile source, Profile other) {
            if (source.Domain != other.Domain) {
                return false;
            }

            if (source.Password != other.Password) {
                return false;
            }

            if (source.Service != other.Service) {
                return false;
            }

            if (source.Server != other.Server) {
                return false;
            }

            if (source.UserName != other.UserName) {
                return false;
            }

            // Reached only when all five fields matched, for example two profiles whose UserName
            // differs only in letter case would already have returned false.
            return true;
        }

        #endregion Methods
    }
}
