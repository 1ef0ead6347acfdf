/*
 * Serializable user profile contract holding sign-in details, server and service targets, and
 * validity and verification flags.
 */
using System.Xml.Serialization;

namespace Jalrebex.Portable.Shared.Structures
{
    public interface IProfile : ICanSerialize
    {
        string UserName { get; set; }

        string Password { get; set; }

        string Domain { get; set; }

        string Server { get; set; }

        string DocumentsConfigName { get; set; }

        string Service { get; set; }

        string AsUser { get; set; }

        /// <summary>
        /// Valid and Verified are separate flags; nothing here links them.
        /// </summary>
        bool Valid { get; set; }

        string EmailAddress { get; set; }

        bool Verified { get; set; }
    }
}
