/*
 * Marker type so the best-practice database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface IBestPracticeConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
