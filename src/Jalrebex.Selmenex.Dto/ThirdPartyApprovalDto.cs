/*
 * Carries one third-party approval: contact details, a token, two sets of creation and
 * modification fields and an approval status reference.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class ThirdPartyApprovalDto
    {
        public int ThirdPartyApprovalId { get; set; }
        public string Company { get; set; }
        public string ContactNumber { get; set; }
        /// <summary>
        /// Created, Modified, CreatedBy and ModifiedBy are separate properties from DateCreated,
        /// DateModified and UserName below. Nothing here syncs them, so callers must set the ones
        /// they need.
        /// </summary>
        public string Created { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Modified { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Held as a plain string, with no format or expiry checks here.
        /// </summary>
        public string Token { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }




        /// <summary>
        /// Status is a DescribedEntityDto reference, not a plain string as it is in
        /// UserApprovalDto.
        /// </summary>
        public DescribedEntityDto ApprovalStatus { get; set; }

    }
}
