/*
 * Links a user to a division by UserId and DivisionId, with Enabled and AdminEnabled flags and
 * audit fields, on top of DescribedEntityDto.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class UserDivisionDto : DescribedEntityDto
    {
        public int UserDivisionId { get; set; }

        public int UserId { get; set; }

        public int DivisionId { get; set; }

        /// <summary>
        /// The two flags are independent booleans. Nothing here makes AdminEnabled depend on
        /// Enabled.
        /// </summary>
        public bool AdminEnabled { get; set; }

        public bool Enabled { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
