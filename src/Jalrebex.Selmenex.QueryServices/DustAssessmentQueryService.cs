/*
 * Reads dust assessments and looks up dust assessment matrix rows from the store behind the dust
 * assessment connection. Each method gets the store from the connection and runs one table query.
 * Lists return all matches, and single lookups return the first match or null. GetMatrixStatus
 * picks the matrix row for a combination of ground, weather, wind direction and distance ids, and
 * Any is derived from Count.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.QueryServices
{
    public class DustAssessmentQueryService : Core.QueryServices.IDustAssessmentQueryService
    {
        private readonly IDustAssessmentConnection _connection;

        public DustAssessmentQueryService(IDustAssessmentConnection connection)
        {
            _connection = connection;
        }

        #region DustAssessment

        public async Task<List<DustAssessment>> GetAllMyDustAssessments()
        {
            return await _connection.GetConnection().Table<DustAssessment>().ToListAsync();
        }

        /// <summary>
        /// Returns only rows whose Status equals "a"; rows with any other status, or with none, are
        /// left out.
        /// </summary>
        public async Task<List<DustAssessment>> GetAllMyDustAssessmentsToAdd()
        {
            return await _connection.GetConnection().Table<DustAssessment>()
                                        .Where(da => da.Status == "a")
                                        .ToListAsync();
        }

        public async Task<DustAssessment> GetDustAssessmentById(int id)
        {
            return await _connection.GetConnection().Table<DustAssessment>()
                                        .Where(da => da.DustAssessmentId == id)
                                        .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The item must not be null, because its four ids are read to build the filter. A row
        /// matches only when all four ids are equal, and when no row matches the result is null.
        /// </summary>
        public async Task<DustAssessmentMatrix> GetMatrixStatus(DustAssessmentMatrix item)
        {
            return await _connection.GetConnection().Table<DustAssessmentMatrix>()
                                        .Where(da => da.GroundId == item.GroundId &&
                                                     da.WeatherId == item.WeatherId &&
                                                     da.WindDirectionId == item.WindDirectionId &&
                                                     da.DistanceId == item.DistanceId)
                                        .FirstOrDefaultAsync();
        }

        #endregion DustAssessment

        #region Commons

        public async Task<bool> Any()
        {
            return await Count() > 0;
        }

        public async Task<int> Count()
        {
            return await _connection.GetConnection().Table<DustAssessment>().CountAsync();
        }

        #endregion
    }
}
