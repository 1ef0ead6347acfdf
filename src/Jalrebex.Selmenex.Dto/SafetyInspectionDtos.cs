/*
 * Wraps a list of safety inspections, which is null until assigned.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class SafetyInspectionDtos
    {
        public List<SafetyInspectionDto> SafetyInspections { get; set; }
    }
}
