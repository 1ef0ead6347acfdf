/*
 * Writes vehicle inspections and their answers through the vehicle inspection connection, and
 * creates or drops the two tables. Every method awaits one sqlite-net call on the connection from
 * GetConnection and adds no checks of its own. Unlike the safety inspection service, no image
 * table is handled here.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class VehicleInspectionCommandService : IVehicleInspectionCommandService
    {
        private readonly IVehicleInspectionConnection _connection;

        public VehicleInspectionCommandService(IVehicleInspectionConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// InsertAsync adds a new row; an item whose primary key already exists makes the database
        /// call fail.
        /// </summary>
        public async Task AddVehicleInspection(VehicleInspection item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task UpdateVehicleInspection(VehicleInspection item)
        {
            await _connection.GetConnection().UpdateAsync(item);
        }

        public async Task DeleteVehicleInspection(VehicleInspection item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task AddVehicleInspectionAnswer(VehicleInspectionAnswer item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task UpdateVehicleInspectionAnswer(VehicleInspectionAnswer item)
        {
            await _connection.GetConnection().UpdateAsync(item);
        }

        /// <summary>
        /// Removing an answer does not touch its inspection, and deleting an inspection leaves its
        /// answers behind.
        /// </summary>
        public async Task DeleteVehicleInspectionAnswer(VehicleInspectionAnswer item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task CreateVehicleInspectionTable()
        {
            await _connection.GetConnection().CreateTableAsync<VehicleInspection>();
        }

        public async Task CreateVehicleInspectionAnswerTable()
        {
            await _connection.GetConnection().CreateTableAsync<VehicleInspectionAnswer>();
        }

        /// <summary>
        /// Drop the tables only when their rows can be lost, since the whole table goes; create it
        /// again before the next insert.
        /// </summary>
        public async Task DropVehicleInspectionTable()
        {
            await _connection.GetConnection().DropTableAsync<VehicleInspection>();
        }

        public async Task DropVehicleInspectionAnswerTable()
        {
            await _connection.GetConnection().DropTableAsync<VehicleInspectionAnswer>();
        }
    }
}
