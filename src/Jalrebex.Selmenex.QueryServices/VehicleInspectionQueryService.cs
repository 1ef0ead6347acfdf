/*
 * Reads vehicle inspections and their answers through the injected connection, each method
 * fetching the connection anew and querying one table. Inspections can be read all at once,
 * filtered by Status, or looked up by VehicleInspectionId. Answers are matched to an inspection by
 * that same key. No state is held beyond the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.QueryServices
{
    public class VehicleInspectionQueryService : IVehicleInspectionQueryService
    {
        private readonly IVehicleInspectionConnection _connection;
        
        public VehicleInspectionQueryService(IVehicleInspectionConnection connection)
        {
            _connection = connection;
        }

        public async Task<List<VehicleInspection>> GetAllMyCompletedVehicleInspections()
        {
            // The match is exact on the string "c", so rows with any other Status, including null,
            // are left out; an empty list comes back when none match.
            return await _connection.GetConnection().Table<VehicleInspection>().Where(vi => vi.Status == "c").ToListAsync();
        }

        public async Task<List<VehicleInspection>> GetAllMyVehicleInspections()
        {
            return await _connection.GetConnection().Table<VehicleInspection>().ToListAsync();
        }

        public async Task<List<VehicleInspectionAnswer>> GetVehicleInspectionAnswersByInspectionId(int id)
        {
            // Pass the inspection's VehicleInspectionId; an id with no answers gives an empty
            // list.
            return await _connection.GetConnection().Table<VehicleInspectionAnswer>().Where(a => a.VehicleInspectionId == id).ToListAsync();
        }

        public async Task<VehicleInspection> GetVehicleInspectionById(int id)
        {
            // Yields the default value when no inspection has this VehicleInspectionId.
            return await _connection.GetConnection().Table<VehicleInspection>().Where(vi => vi.VehicleInspectionId == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// True only when Count returns at least 1.
        /// </summary>
        public async Task<bool> Any()
        {
            return await Count() > 0;
        }

        public async Task<int> Count()
        {
            return await _connection.GetConnection().Table<VehicleInspection>().CountAsync();
        }
    }
}
