/*
 * Named SQLite connection for starter-brief data, resolved through its own interface; all
 * behaviour comes from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class StarterBriefConnection : SqliteConnection, IStarterBriefConnection
    {
        public StarterBriefConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
