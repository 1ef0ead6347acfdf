/*
 * Holds one answered question of a vehicle inspection, tied to the inspection and to the
 * question's config, with a comment and audit fields.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class VehicleInspectionQuestionDto
    {
        public int VehicleInspectionQuestionId { get; set; }

        public int VehicleInspectionId { get; set; }

        public int VIQuestionConfigId { get; set; }

        /// <summary>
        /// Config starts as an empty config object, so Config.DisplayOrder reads 0 on a new answer.
        /// Nothing keeps Config matching VIQuestionConfigId.
        /// </summary>
        public VehicleInspectionQuestionConfigDto Config { get; set; } = new VehicleInspectionQuestionConfigDto();

        public int Answer { get; set; }

        public string Comment { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
