/*
 * Describes one auto-approval entry. It has a string Identity alongside an int id, plus a
 * description, domain, status reference and audit fields whose dates are strings.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class AutoApprovalDto
    {
        public string Identity { get; set; }

        public int AutoApprovalId { get; set; }

        public string Description { get; set; }

        public string Domain { get; set; }

        public DescribedEntityDto Status { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
