/*
 * Carries one starter brief: its date, description, location and timezone, and how many people
 * were briefed. It also holds lookup references, checklist config ids, a position fix, images and
 * audit fields. MessageGuid is kept as a string.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class StarterBriefDto
    {
        /// <summary>
        /// The constructor gives LsrItemConfigIds an empty list, while Images gets its list from an
        /// initializer, so both start non-null.
        /// </summary>
        public StarterBriefDto()
        {
            LsrItemConfigIds = new List<int>();
        }

        public int StarterBriefId { get; set; }

        public string MessageGuid { get; set; }

        public string StarterBriefDate { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public string Timezone { get; set; }

        /// <summary>
        /// NumberBriefed defaults to 0 and has no range check.
        /// </summary>
        public int NumberBriefed { get; set; }

        public virtual DescribedEntityDto SiteType { get; set; }

        public virtual DescribedEntityDto Status { get; set; }

        public virtual DescribedEntityDto User { get; set; }

        public virtual DescribedEntityDto Project { get; set; }

        public virtual DescribedEntityDto ProjectDivision { get; set; }

        public virtual DescribedEntityDto Company { get; set; }

        public List<int> LsrItemConfigIds { get; set; }

        public int Accuracy { get; set; }

        public decimal Longitude { get; set; }

        public decimal Latitude { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }

        /// <summary>
        /// Assigning null to Images is allowed, and nothing re-creates the list afterwards.
        /// </summary>
        public List<StarterBriefImageDto> Images { get; set; } = new List<StarterBriefImageDto>();
    }
}
