/*
 * Carries one vehicle inspection: when it was made, the registration, whether the vehicle is
 * personal, and its status. It also holds the submitter, location, organisation and user
 * references, the answered questions and audit fields.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class VehicleInspectionDto
    {
        public int VehicleInspectionId { get; set; }

        public string DateTime { get; set; }

        public string Registration { get; set; }

        /// <summary>
        /// PersonalVehicle defaults to false when unset.
        /// </summary>
        public bool PersonalVehicle { get; set; }

        public DescribedEntityDto Status { get; set; }

        public string SubmittedBy { get; set; }

        public string Location { get; set; }

        public virtual DescribedEntityDto Project { get; set; }

        public virtual DescribedEntityDto ProjectDivision { get; set; }

        public virtual DescribedEntityDto Company { get; set; }

        public DescribedEntityDto User { get; set; }

        public string Timezone { get; set; }

        /// <summary>
        /// Answers starts as an empty list, so answers can be added straight away, but a setter can
        /// still replace it with null.
        /// </summary>
        public List<VehicleInspectionQuestionDto> Answers { get; set; } = new List<VehicleInspectionQuestionDto>();

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
