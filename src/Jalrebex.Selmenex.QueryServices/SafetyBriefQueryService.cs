/*
 * Reads safety briefs, and the feature images and feature records attached to them, from the
 * SQLite database behind ISafetyBriefConnection using sqlite-net async table queries. Each method
 * starts a new query from GetConnection. The Where filters become part of the database query, so
 * they are not applied in memory.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.QueryServices
{
    public class SafetyBriefQueryService : ISafetyBriefQueryService
    {
        private readonly ISafetyBriefConnection _connection;

        public SafetyBriefQueryService(ISafetyBriefConnection connection)
        {
            this._connection = connection;
        }

        public async Task<List<SafetyBrief>> GetAllMySafetyBrief()
        {
            return await this._connection.GetConnection().Table<SafetyBrief>().ToListAsync();
        }

        public async Task<SafetyBrief> GetSafetyBriefById(int id)
        {
            // FirstOrDefaultAsync yields null when no brief has this Id.
            return await _connection.GetConnection().Table<SafetyBrief>().Where(sb => sb.Id == id)
                .FirstOrDefaultAsync();
        }

        public async Task<List<FeatureImage>> GetFeatureImagesBySafetyBriefId(int id)
        {
            // Matches on ParentId alone, so every FeatureImage row whose ParentId equals the
            // brief's Id is returned. An unknown id gives an empty list.
            return await _connection.GetConnection().Table<FeatureImage>().Where(fi => fi.ParentId == id)
                .ToListAsync();
        }
        public async Task<FeatureImage> GetImageByFeatureImageId(int id)
        {
            return await _connection.GetConnection().Table<FeatureImage>()
                .Where(fi => fi.FeatureImageId == id).FirstOrDefaultAsync();
        }

        public async Task<List<FeatureLsr>> GetFeatureLsrsBySafetyBriefId(int id)
        {
            // Uses the same ParentId match as the image query, but against the FeatureLsr table.
            return await _connection.GetConnection().Table<FeatureLsr>().Where(fi => fi.ParentId == id)
                .ToListAsync();
        }

        public async Task<FeatureLsr> GetLsrByFeatureLsrId(int id)
        {
            // Looks up by the record's own FeatureLsrId rather than by its parent, and yields null
            // when nothing matches.
            return await _connection.GetConnection().Table<FeatureLsr>()
                .Where(fi => fi.FeatureLsrId == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Runs a full COUNT query and is true when one or more briefs are stored.
        /// </summary>
        public async Task<bool> Any()
        {
            return await Count() > 0;
        }

        public async Task<int> Count()
        {
            return await _connection.GetConnection().Table<SafetyBrief>().CountAsync();
        }
    }
}
