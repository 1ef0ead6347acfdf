/*
 * Contract met by VehicleInspectionCommandService: add, update and delete for inspections and
 * their answers, and create or drop for their two tables. There are no image operations for
 * vehicle inspections.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface IVehicleInspectionCommandService
    {
        Task AddVehicleInspection(VehicleInspection item);
        Task UpdateVehicleInspection(VehicleInspection item);
        Task DeleteVehicleInspection(VehicleInspection item);
        Task AddVehicleInspectionAnswer(VehicleInspectionAnswer item);
        Task UpdateVehicleInspectionAnswer(VehicleInspectionAnswer item);
        Task DeleteVehicleInspectionAnswer(VehicleInspectionAnswer item);
        Task CreateVehicleInspectionTable();
        Task CreateVehicleInspectionAnswerTable();
        Task DropVehicleInspectionTable();
        Task DropVehicleInspectionAnswerTable();
    }
}
