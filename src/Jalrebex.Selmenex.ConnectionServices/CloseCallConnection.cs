/*
 * Named SQLite connection for close-call data, resolved through its own interface; all behaviour
 * comes from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class CloseCallConnection : SqliteConnection, ICloseCallConnection
    {
        public CloseCallConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
