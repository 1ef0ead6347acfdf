/*
 * Stores a user's sign-in details as a SQLite row keyed by an auto-incremented Id. It supports
 * copying the values onto an existing instance and comparing two profiles by their connection
 * fields.
 */
using System;
using SQLite;

namespace Jalrebex.Selmenex.Model
{
    public class Profile
    {
        public Profile()
        {
        }

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public string UserName { get; set; }

        public string Domain { get; set; }

        public string Password { get; set; }

        public DateTime LastSync { get; set; }

        public string Service { get; set; }

        public string Server { get; set; }

        public string AsUser { get; set; }

        public bool Valid { get; set; }

        /// <summary>
        /// Copies every stored field onto target, including Id, and returns target so calls can
        /// chain; a null target throws.
        /// </summary>
        public Profile Clone(Profile target)
        {
            target.Id = Id;
            target.AsUser = AsUser;
            target.Domain = Domain;
            target.LastSync = LastSync;
            target.Password = Password;
            target.Service = Service;
            target.Server = Server;
            target.UserName = UserName;
            target.Valid = Valid;
            return target;
        }

        /// <summary>
        /// Compares only domain, password, service, server and user name, using ordinal string
        /// equality. Id, LastSync, AsUser and Valid are ignored, so two rows that differ only in
        /// sync time count as equal. A null argument throws.
        /// </summary>
        public static bool AreEqual(Profile source, Profile other)
        {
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
