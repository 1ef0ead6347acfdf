/*
 * Named SQLite connection for best-practice data, resolved through its own interface; all
 * behaviour comes from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class BestPracticeConnection : SqliteConnection, IBestPracticeConnection
    {
        public BestPracticeConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
