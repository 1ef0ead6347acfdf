/*
 * Marker type so the safety-brief database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface ISafetyBriefConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
