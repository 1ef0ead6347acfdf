/*
 * Marker type so the safety-inspection database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface ISafetyInspectionConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
