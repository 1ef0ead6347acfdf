/*
 * Named SQLite connection for dust-assessment data, resolved through its own interface; all
 * behaviour comes from SqliteConnection.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class DustAssessmentConnection : SqliteConnection, IDustAssessmentConnection
    {
        public DustAssessmentConnection(string name, string connectionString) : base(name, connectionString)
        {
        }
    }
}
