/*
 * Marker type so the profile database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface IProfileConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
