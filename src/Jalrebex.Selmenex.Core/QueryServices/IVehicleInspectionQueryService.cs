/*
 * Declares asynchronous vehicle inspection reads: a full list, a separate completed list, one by
 * int id, and the answers for an inspection, plus IBaseQueryService's Any and Count.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    public interface IVehicleInspectionQueryService : IBaseQueryService
    {
        Task<List<VehicleInspection>> GetAllMyVehicleInspections();
        Task<VehicleInspection> GetVehicleInspectionById(int id);
        Task<List<VehicleInspectionAnswer>> GetVehicleInspectionAnswersByInspectionId(int id);
        Task<List<VehicleInspection>> GetAllMyCompletedVehicleInspections();
    }
}
