/*
 * Holds one answered question of a safety inspection, tied to the inspection and to the question's
 * config, with a comment and audit fields.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class SafetyInspectionQuestionDto
    {
        /// <summary>
        /// Config starts as an empty config object, so Config.DisplayOrder reads 0 on a new answer.
        /// Nothing keeps Config matching SIQuestionConfigId.
        /// </summary>
        private SafetyInspectionQuestionConfigDto _config = new SafetyInspectionQuestionConfigDto();

        public int SafetyInspectionQuestionId { get; set; }

        public int SafetyInspectionId { get; set; }

        public int SIQuestionConfigId { get; set; }

        public SafetyInspectionQuestionConfigDto Config
        {
            get
            {
                return _config;
            }
            set
            {
                _config = value;
            }
        }

        /// <summary>
        /// Answer is an int that defaults to 0, and this type defines no allowed values for it.
        /// </summary>
        public int Answer { get; set; }

        public string Comment { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
