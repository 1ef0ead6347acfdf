/*
 * Carries one dust assessment: when and by whom it was submitted, the kind of work, whether people
 * were briefed, and where. It also holds the condition references and the project, division,
 * company and user it belongs to. DateTime is a string property, not a System.DateTime value.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class DustAssessmentDto
    {
        public int DustAssessmentId { get; set; }

        public string DateTime { get; set; }

        public string SubmittedBy { get; set; }

        public string WorkType { get; set; }

        public string Comment { get; set; }

        public bool Briefed { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// Weather through AssessmentStatus are the same five references found on
        /// DustAssessmentMatrixDto. Each defaults to null.
        /// </summary>
        public DescribedEntityDto Weather { get; set; }

        public DescribedEntityDto Distance { get; set; }

        public DescribedEntityDto WindDirection { get; set; }

        public DescribedEntityDto Ground { get; set; }

        public DescribedEntityDto AssessmentStatus { get; set; }

        public virtual DescribedEntityDto Project { get; set; }

        public virtual DescribedEntityDto ProjectDivision { get; set; }

        public virtual DescribedEntityDto Company { get; set; }

        public DescribedEntityDto User { get; set; }

        public string Timezone { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
