/*
 * Holds the review of one close call: classification references, the action taken, status,
 * comment, assignee and audit fields. It is keyed by both the close call id and the review id.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class CloseCallReviewDto
    {
        public int CloseCallId { get; set; }

        public int CloseCallReviewId { get; set; }

        public string ReporterEmployer { get; set; }

        public DescribedEntityDto Category { get; set; }

        public DescribedEntityDto Causation { get; set; }

        public DescribedEntityDto EquipmentType { get; set; }

        public DescribedEntityDto RiskRating { get; set; }

        public DescribedEntityDto ActionTaken { get; set; }

        public DescribedEntityDto Status { get; set; }

        public string Comment { get; set; }

        public string Assignee { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }

        public int LsrItemConfigId { get; set; }

        /// <summary>
        /// Config starts as an empty LsrItemConfigDto, so Config.LsrItemConfigId reads 0 instead of
        /// throwing. It is set apart from the LsrItemConfigId property above, and nothing here
        /// keeps the two equal.
        /// </summary>
        public LsrItemConfigDto Config { get; set; } = new LsrItemConfigDto();
    }
}
