/*
 * Stores one named property value for a user as a Property/Value string pair, tied to the user by
 * UserId, with audit fields.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class UserPropertyDto : DescribedEntityDto
    {
        public int UserPropertiesId { get; set; }
        public int UserId { get; set; }
        public string Property { get; set; }
        /// <summary>
        /// Value is always a string, so callers convert typed values themselves.
        /// </summary>
        public string Value { get; set; }

        public string UserName { get; set; }
        public string SystemAction { get; set; }
        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
