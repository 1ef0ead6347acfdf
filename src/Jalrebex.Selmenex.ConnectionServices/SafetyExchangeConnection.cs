/*
 * Named SQLite connection for safety-exchange data, resolved through its own interface; all
 * behaviour comes from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class SafetyExchangeConnection : SqliteConnection, ISafetyExchangeConnection
    {
        public SafetyExchangeConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
