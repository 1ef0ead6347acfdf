/*
 * Named SQLite connection for safety-brief data, resolved through its own interface; all behaviour
 * comes from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class SafetyBriefConnection : SqliteConnection, ISafetyBriefConnection
    {
        public SafetyBriefConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
