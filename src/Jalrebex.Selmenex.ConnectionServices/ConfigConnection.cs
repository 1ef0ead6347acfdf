/*
 * Named SQLite connection for config data, resolved through its own interface; all behaviour comes
 * from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class ConfigConnection : SqliteConnection, IConfigConnection
    {
        public ConfigConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
