/*
 * Marker type so the safety-exchange database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface ISafetyExchangeConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
