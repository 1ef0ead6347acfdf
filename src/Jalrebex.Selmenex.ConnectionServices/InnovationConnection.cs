/*
 * Named SQLite connection for innovation data, resolved through its own interface; all behaviour
 * comes from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class InnovationConnection : SqliteConnection, IInnovationConnection
    {
        public InnovationConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
