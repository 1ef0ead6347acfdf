/*
 * Declares the Task-based store contract for vehicle inspections and their VehicleInspectionAnswer
 * records, with add, update and delete for both. It also has list, by-id and to-add reads,
 * clear-down and IDataSync's change check.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Vehicle inspections
    /// <para>
    /// The interface implements <see cref="IDataSync"/>
    /// </para>
    /// </summary>
    public interface IVehicleInspectionController :
        IDataSync
    {
        Task<List<VehicleInspection>> GetAll();
        Task<List<VehicleInspection>> GetAllToAdd();
        Task<VehicleInspection> GetById(int id);

        Task Update(VehicleInspection item);
        Task Add(VehicleInspection item);
        Task Delete(VehicleInspection item);
        Task Update(VehicleInspectionAnswer item);
        Task Add(VehicleInspectionAnswer item);
        Task Delete(VehicleInspectionAnswer item);
        Task ClearDown();

        /// <summary>
        /// Returns the answers for one int id; it is the only read of answer records in this
        /// contract.
        /// </summary>
        Task<List<VehicleInspectionAnswer>> GetAnswersById(int id);
    }
}
