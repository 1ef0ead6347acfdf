/*
 * Carries one safety conversation: who it was held with and who came along, where and when it took
 * place, and its result. It also holds the behaviours discussed, the submitter, the user and
 * organisation references, a state, a position fix, images and audit fields.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class SafetyExchangeDto
    {
        /// <summary>
        /// Backing list for Behaviours. It starts empty, and its setter stores any list, null
        /// included.
        /// </summary>
        private List<SafetyExchangeBehaviourDto> _behaviours = new List<SafetyExchangeBehaviourDto>();

        /// <summary>
        /// Backing list for Images, which also starts empty.
        /// </summary>
        private List<SafetyExchangeImageDto> _images = new List<SafetyExchangeImageDto>();

        public int SafetyExchangeId { get; set; }

        public string ConversationHeldWith { get; set; }

        public string Location { get; set; }

        public string ConversationDate { get; set; }

        public string MessageGuid { get; set; }

        public List<SafetyExchangeBehaviourDto> Behaviours
        {
            get
            {
                return _behaviours;
            }
            set
            {
                _behaviours = value;
            }
        }

        public string Timezone { get; set; }

        public string ConversationResult { get; set; }

        /// <summary>
        /// SubmittedBy is a string next to the User reference, and nothing here keeps the two
        /// consistent.
        /// </summary>
        public string SubmittedBy { get; set; }

        public DescribedEntityDto User { get; set; }

        public virtual DescribedEntityDto Project { get; set; }

        public virtual DescribedEntityDto ProjectDivision { get; set; }

        public virtual DescribedEntityDto Company { get; set; }

        public DescribedEntityDto State { get; set; }

        public string ParentGuid { get; set; }

        public string AccompaniedBy { get; set; }

        /// <summary>
        /// Accuracy, Longitude and Latitude default to 0 when no position is supplied.
        /// </summary>
        public int Accuracy { get; set; }

        public decimal Longitude { get; set; }

        public decimal Latitude { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }

        public List<SafetyExchangeImageDto> Images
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
    }
}
