/*
 * Marker type so the dust-assessment database connection resolves apart from the others.
 */
using SQLite;

namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface IDustAssessmentConnection : IConnection<SQLiteAsyncConnection>
    {
    }
}
