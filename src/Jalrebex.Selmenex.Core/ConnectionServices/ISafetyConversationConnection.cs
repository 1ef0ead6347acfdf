/*
 * Marker type so the safety-conversation database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface ISafetyConversationConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
