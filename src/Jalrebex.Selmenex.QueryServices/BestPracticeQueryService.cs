/*
 * Reads best practices and their linked feature images and feature LSR rows from the table store
 * behind the best practice connection. Each method asks the connection for its store afresh and
 * runs one table query. List methods return every matching row, and single-item methods return the
 * first match or null when none matches. Children are tied to a best practice through their
 * ParentId, and Any is derived from Count.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.QueryServices
{
    public class BestPracticeQueryService : IBestPracticeQueryService
    {
        private readonly IBestPracticeConnection _connection;

        public BestPracticeQueryService(IBestPracticeConnection connection)
        {
            _connection = connection;
        }

        #region Best Practice

        public async Task<List<BestPractice>> GetAllMyBestPractice()
        {
            return await _connection.GetConnection().Table<BestPractice>().ToListAsync();
        }

        public async Task<BestPractice> GetBestPracticeById(int id)
        {
            return await _connection.GetConnection().Table<BestPractice>()
                                        .Where(bp => bp.BestPracticeId == id)
                                        .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns the children whose ParentId equals the given best practice id. An id with no
        /// children yields an empty list, not null.
        /// </summary>
        public async Task<List<FeatureImage>> GetFeatureImagesByBestPracticeId(int id)
        {
            return await _connection.GetConnection().Table<FeatureImage>()
                                               .Where(fi => fi.ParentId == id)
                                               .ToListAsync();
        }

        /// <summary>
        /// Looks up by the image's own FeatureImageId, not by the parent id, and returns null when
        /// no row has it.
        /// </summary>
        public async Task<FeatureImage> GetImageByFeatureImageId(int id)
        {
            return await _connection.GetConnection().Table<FeatureImage>()
                                               .Where(fi => fi.FeatureImageId == id)
                                               .FirstOrDefaultAsync();
        }

        public async Task<List<FeatureLsr>> GetFeatureLsrsByBestPracticeId(int id)
        {
            return await _connection.GetConnection().Table<FeatureLsr>()
                                               .Where(fi => fi.ParentId == id)
                                               .ToListAsync();
        }

        public async Task<FeatureLsr> GetLsrByFeatureLsrId(int id)
        {
            return await _connection.GetConnection().Table<FeatureLsr>()
                                               .Where(fi => fi.FeatureLsrId == id)
                                               .FirstOrDefaultAsync();
        }

        #endregion Best Practice

        #region Commons

        /// <summary>
        /// True when the BestPractice table has at least one row. It counts the whole table rather
        /// than stopping at the first row.
        /// </summary>
        public async Task<bool> Any()
        {
            return await Count() > 0;
        }

        public async Task<int> Count()
        {
            return await _connection.GetConnection().Table<BestPractice>().CountAsync();
        }

        #endregion
    }
}
