/*
 * Marker type so the config database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface IConfigConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
