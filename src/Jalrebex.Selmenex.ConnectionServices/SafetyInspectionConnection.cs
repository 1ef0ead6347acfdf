/*
 * Named SQLite connection for safety-inspection data, resolved through its own interface; all
 * behaviour comes from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class SafetyInspectionConnection : SqliteConnection, ISafetyInspectionConnection
    {
        public SafetyInspectionConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
