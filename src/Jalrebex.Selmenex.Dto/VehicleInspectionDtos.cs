/*
 * Wraps a list of vehicle inspections, which is null until assigned.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class VehicleInspectionDtos
    {
        public List<VehicleInspectionDto> VehicleInspections { get; set; }
    }
}
