/*
 * Marker type so the innovation database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface IInnovationConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
