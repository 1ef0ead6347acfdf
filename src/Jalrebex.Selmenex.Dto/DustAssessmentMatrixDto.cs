/*
 * Groups weather, distance, wind direction, ground and the resulting status, the same five
 * references found on DustAssessmentDto.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class DustAssessmentMatrixDto
    {
        public DescribedEntityDto Weather { get; set; }

        public DescribedEntityDto Distance { get; set; }

        public DescribedEntityDto WindDirection { get; set; }

        public DescribedEntityDto Ground { get; set; }

        public DescribedEntityDto AssessmentStatus { get; set; }
    }
}
