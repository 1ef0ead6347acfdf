/*
 * Places an item under a header at a display order, with audit fields. Its LsrItemConfigId is the
 * value the report DTOs keep in their LsrItemConfigIds lists.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class LsrItemConfigDto
    {
        public int LsrItemConfigId { get; set; }

        public int LsrHeaderId { get; set; }

        public int LsrItemId { get; set; }

        public int DisplayOrder { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
