/*
 * A vehicle registration string plus a flag marking it as a personal vehicle.
 */
namespace Jalrebex.Selmenex.Domain.Dto
{
    public class VehicleItem
    {
        public string VehicleReg { get; set; }

        public bool IsPersonalVehicle { get; set; }
    }
}
