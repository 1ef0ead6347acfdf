/*
 * Named SQLite connection for profile data, resolved through its own interface; all behaviour
 * comes from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class ProfileConnection : SqliteConnection, IProfileConnection
    {
        public ProfileConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
