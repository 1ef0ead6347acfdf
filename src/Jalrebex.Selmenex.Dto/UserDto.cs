/*
 * Carries one user with identity, logon, flags and audit fields, along with the user's roles,
 * properties, divisions and projects as nested lists.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class UserDto : DescribedEntityDto
    {
        public int UserId { get; set; }

        public string Email { get; set; }

        public bool AdminEnabled { get; set; }

        public bool Enabled { get; set; }

        public string Logon { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        /// <summary>
        /// Property names are used exactly as spelled, so mapping code and clients must match them
        /// letter for letter.
        /// </summary>
        public string DateModifed { get; set; }

        public string DateCreated { get; set; }

        public string DislayName { get; set; }


        /// <summary>
        /// None of the four lists has an initializer, unlike FilterDto. Each is null until it is
        /// assigned, so a check is needed before adding to or enumerating it.
        /// </summary>
        public List<UserRoleDto> Roles { get; set; }

        public List<UserPropertyDto> Properties { get; set; }

        public List<UserDivisionDto> Divisions { get; set; }
        public List<MyProjectDto> Projects { get; set; }
    }
}
