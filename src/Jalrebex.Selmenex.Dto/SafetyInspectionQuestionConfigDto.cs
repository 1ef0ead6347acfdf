/*
 * Places one inspection question under a header at a display order. SafetyInspectionQuestionDto
 * carries both its SIQuestionConfigId and an instance of this type.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class SafetyInspectionQuestionConfigDto
    {
        public int SIQuestionConfigId { get; set; }

        public int SIQuestionHeaderId { get; set; }

        public int SIQuestionId { get; set; }

        public int DisplayOrder { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
