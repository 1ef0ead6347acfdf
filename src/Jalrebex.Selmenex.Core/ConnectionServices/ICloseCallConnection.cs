/*
 * Marker type so the close-call database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface ICloseCallConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
