/*
 * Wraps a list of dust assessments, which is null until assigned.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class DustAssessmentDtos
    {
        public List<DustAssessmentDto> DustAssessments { get; set; }
    }
}
