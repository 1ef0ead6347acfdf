/*
 * Named SQLite connection for safety-conversation data, resolved through its own interface; all
 * behaviour comes from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class SafetyConversationConnection : SqliteConnection, ISafetyConversationConnection
    {
        public SafetyConversationConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
