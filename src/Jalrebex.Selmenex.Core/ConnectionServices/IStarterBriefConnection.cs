/*
 * Marker type so the starter-brief database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface IStarterBriefConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
