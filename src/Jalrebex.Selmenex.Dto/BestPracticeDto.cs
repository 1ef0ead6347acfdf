/*
 * Carries one best-practice report: when and where it happened, who raised it and under which
 * project, division and company. It also holds the checklist config ids it touches, attached
 * images, a position fix and audit fields. Dates are strings, and this type enforces no format on
 * them.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class BestPracticeDto
    {
        /// <summary>
        /// Backing list for Images. It starts empty, and the setter stores whatever it is given
        /// without a check, null included.
        /// </summary>
        private List<BestPracticeImageDto> _images = new List<BestPracticeImageDto>();

        public int BestPracticeId { get; set; }

        public string BestPracticeDate { get; set; }

        public string Description { get; set; }

        public string Details { get; set; }

        public string Location { get; set; }

        public string Timezone { get; set; }

        /// <summary>
        /// SiteType, Status and the other lookup references default to null until set. Being
        /// virtual, they can be overridden by a subclass.
        /// </summary>
        public virtual DescribedEntityDto SiteType { get; set; }

        public virtual DescribedEntityDto Status { get; set; }

        public virtual DescribedEntityDto User { get; set; }

        public virtual DescribedEntityDto Project { get; set; }

        public virtual DescribedEntityDto ProjectDivision { get; set; }

        public virtual DescribedEntityDto Company { get; set; }

        /// <summary>
        /// Starts as an empty list, so ids can be added without a null check.
        /// </summary>
        public List<int> LsrItemConfigIds { get; set; } = new List<int>();

        public List<BestPracticeImageDto> Images
        {
            get
            {
                return _images;
            }
            set
            {
                _images = value;
            }
        }

        public int Accuracy { get; set; }

        /// <summary>
        /// Longitude and Latitude default to 0 when unset, which looks the same as a real zero
        /// coordinate.
        /// </summary>
        public decimal Longitude { get; set; }

        public decimal Latitude { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }

        public string BestPracticeGuid { get; set; }

        public string ParentGuid { get; set; }
    }

}
