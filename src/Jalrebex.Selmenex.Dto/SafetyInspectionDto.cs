/*
 * Carries one safety inspection: when and by whom it was submitted, the location and site manager,
 * and the organisation and user references. It also holds a list of answered questions, images and
 * audit fields.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class SafetyInspectionDto
    {
        /// <summary>
        /// Backing list for Answers, where each entry is a SafetyInspectionQuestionDto holding one
        /// answer. The list starts empty.
        /// </summary>
        private List<SafetyInspectionQuestionDto> _answers = new List<SafetyInspectionQuestionDto>();

        /// <summary>
        /// Backing list for Images, which also starts empty. Neither setter rejects null.
        /// </summary>
        private List<SafetyInspectionImageDto> _images = new List<SafetyInspectionImageDto>();

        public int SafetyInspectionId { get; set; }

        /// <summary>
        /// DateTime holds a string rather than a System.DateTime value.
        /// </summary>
        public string DateTime { get; set; }

        public string SubmittedBy { get; set; }

        public string Location { get; set; }

        public string SiteManager { get; set; }

        public virtual DescribedEntityDto Project { get; set; }

        public virtual DescribedEntityDto ProjectDivision { get; set; }

        public virtual DescribedEntityDto Company { get; set; }

        public DescribedEntityDto User { get; set; }

        public List<SafetyInspectionQuestionDto> Answers
        {
            get
            {
                return _answers;
            }
            set
            {
                _answers = value;
            }
        }

        public string Timezone { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }

        public List<SafetyInspectionImageDto> Images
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
