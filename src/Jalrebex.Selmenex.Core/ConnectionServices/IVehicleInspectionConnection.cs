/*
 * Marker type so the vehicle-inspection database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface IVehicleInspectionConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
