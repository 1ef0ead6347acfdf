/*
 * Carries one close call report together with its review outcome in a single object. That includes
 * the report fields, review fields such as category, causation and risk rating, resolution and
 * resolver details, images and the history trail. References are DescribedEntityDto id and
 * description pairs, and dates are strings. Unlike CloseCallHistoryDto, none of the reference
 * properties here is pre-filled, so each reads null until assigned.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class CloseCallDto
    {
        /// <summary>
        /// Backing list for Images. It starts empty, and the setter stores any list unchanged,
        /// including null.
        /// </summary>
        private List<CloseCallImageDto> _images = new List<CloseCallImageDto>();

        /// <summary>
        /// Backing list for CloseCallHistories. It is also empty until it is filled or replaced.
        /// </summary>
        private List<CloseCallHistoryDto> _closeCallHistoryDtos = new List<CloseCallHistoryDto>();

        public int CloseCallId { get; set; }

        public string CloseCallDate { get; set; }

        public string Description { get; set; }

        public string Details { get; set; }

        public string Location { get; set; }

        public string Timezone { get; set; }

        public string CloseCallGuid { get; set; }

        public string ParentGuid { get; set; }

        public virtual DescribedEntityDto SiteType { get; set; }

        public virtual DescribedEntityDto Status { get; set; }

        public virtual DescribedEntityDto User { get; set; }

        public virtual DescribedEntityDto Project { get; set; }

        public virtual DescribedEntityDto ProjectDivision { get; set; }

        public virtual DescribedEntityDto Company { get; set; }

        /// <summary>
        /// Holds 0 when no review id has been set, because an int cannot be null.
        /// </summary>
        public int CloseCallReviewId { get; set; }

        public string ReporterEmployer { get; set; }

        public virtual DescribedEntityDto Category { get; set; }

        public virtual DescribedEntityDto Causation { get; set; }

        public virtual DescribedEntityDto Division { get; set; }

        public virtual DescribedEntityDto EquipmentType { get; set; }

        public virtual DescribedEntityDto RiskRating { get; set; }

        /// <summary>
        /// Owner, ResolutionState, ResolverRole and ActionTaken are not virtual, unlike the lookup
        /// properties above, and they also default to null.
        /// </summary>
        public DescribedEntityDto Owner { get; set; }

        public DescribedEntityDto ResolutionState { get; set; }

        public DescribedEntityDto ResolverRole { get; set; }

        public DescribedEntityDto ActionTaken { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Both a list of config ids and a single LsrItemConfigId exist side by side. The list
        /// starts empty, while the single id defaults to 0.
        /// </summary>
        public List<int> LsrItemConfigIds { get; set; } = new List<int>();

        public int LsrItemConfigId { get; set; }

        public string DateForAction { get; set; }

        /// <summary>
        /// ResolverName is a plain string next to the structured Resolver identity, and nothing in
        /// this type keeps the two in step.
        /// </summary>
        public string ResolverName { get; set; }
        
        public UserIdentityDto Resolver { get; set; }

        public int Accuracy { get; set; }

        public decimal Longitude { get; set; }

        public decimal Latitude { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }

        public List<CloseCallImageDto> Images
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

        public List<CloseCallHistoryDto> CloseCallHistories
        {
            get
            {
                return _closeCallHistoryDtos;
            }
            set
            {
                _closeCallHistoryDtos = value;
            }
        }
    }
}
