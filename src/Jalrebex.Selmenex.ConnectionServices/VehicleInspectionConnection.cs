/*
 * Named SQLite connection for vehicle-inspection data, resolved through its own interface; all
 * behaviour comes from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class VehicleInspectionConnection : SqliteConnection, IVehicleInspectionConnection
    {
        public VehicleInspectionConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
