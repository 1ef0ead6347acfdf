/*
 * Links a user to an application role by UserId and ApplicationRoleId, with Enabled and
 * AdminEnabled flags and audit fields.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class UserRoleDto : DescribedEntityDto
    {
        /// <summary>
        /// UserApplicationRoleId identifies the link itself, separate from the role id and the user
        /// id.
        /// </summary>
        public int UserApplicationRoleId { get; set; }

        public int ApplicationRoleId { get; set; }

        public int UserId { get; set; }

        public bool Enabled { get; set; }

        public bool AdminEnabled { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
