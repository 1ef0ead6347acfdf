/*
 * Places one vehicle inspection question under a header at a display order.
 * VehicleInspectionQuestionDto carries both its VIQuestionConfigId and an instance of this type.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class VehicleInspectionQuestionConfigDto
    {
        public int VIQuestionConfigId { get; set; }

        public int VIQuestionHeaderId { get; set; }

        public int VIQuestionId { get; set; }

        public int DisplayOrder { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
