/*
 * Carries one innovation submission: its date, description, stated benefits, timezone, the
 * submitting user, division and company, and audit fields. Unlike the report DTOs, it has no
 * project, location, position or images.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class InnovationDto
    {
        public int InnovationId { get; set; }

        public string InnovationDate { get; set; }

        public string Description { get; set; }

        public string BenefitsAndGains { get; set; }

        public string Timezone { get; set; }

        public virtual DescribedEntityDto User { get; set; }

        public virtual DescribedEntityDto ProjectDivision { get; set; }

        public virtual DescribedEntityDto Company { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }

        /// <summary>
        /// InnovationGuid is a string, so nothing here checks its format.
        /// </summary>
        public string InnovationGuid { get; set; }
    }

}
