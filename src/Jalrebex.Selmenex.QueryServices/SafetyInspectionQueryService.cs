/*
 * Reads safety inspections, their answers and their feature images from the SQLite database behind
 * ISafetyInspectionConnection with sqlite-net async queries. Inspections can be read all at once,
 * only those with Status "a", or by SafetyInspectionId. Answers are read per inspection, either as
 * rows or reduced to the distinct header ids they touch.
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
    public class SafetyInspectionQueryService : ISafetyInspectionQueryService
    {
        private readonly ISafetyInspectionConnection _connection;

        public SafetyInspectionQueryService(ISafetyInspectionConnection connection)
        {
            this._connection = connection;
        }

        public async Task<List<SafetyInspection>> GetAllMySafetyInspections()
        {
            return await this._connection.GetConnection().Table<SafetyInspection>().ToListAsync();
        }

        public async Task<List<SafetyInspection>> GetAllMySafetyInspectionsToAdd()
        {
            // Keeps only the rows whose Status is exactly "a".
            return await this._connection.GetConnection().Table<SafetyInspection>().Where(si => si.Status == "a").ToListAsync();
        }

        public async Task<List<FeatureImage>> GetFeatureImagesBySafetyInspectionId(int id)
        {
            // Matches on ParentId only; an id with no images gives an empty list.
            return await _connection.GetConnection().Table<FeatureImage>().Where(si => si.ParentId == id)
                .ToListAsync();
        }

        public async Task<FeatureImage> GetImageByFeatureImageId(int id)
        {
            // Looks up by the image's own FeatureImageId rather than its parent, and yields null
            // when nothing matches.
            return await _connection.GetConnection().Table<FeatureImage>()
                .Where(fi => fi.FeatureImageId == id).FirstOrDefaultAsync();
        }

        public async Task<List<int>> GetInspectionHeadersForInspection(int id)
        {
            var answers = await _connection.GetConnection().Table<SafetyInspectionAnswer>().Where(p => p.SafetyInspectionId == id).ToListAsync();

            // Loads every answer for the inspection, groups them in memory by HeaderId and keeps
            // the keys. Each header therefore appears once, in order of first appearance: answers
            // under headers 2, 2, 4 give [2, 4].
            return answers.GroupBy(p=>p.HeaderId).ToList().Select(p=>p.Key).ToList();
        }

        public async Task<List<SafetyInspectionAnswer>> GetSafetyInspectionAnswersByInspectionId(int id)
        {
            return await _connection.GetConnection().Table<SafetyInspectionAnswer>().Where(p => p.SafetyInspectionId == id).ToListAsync();
        }

        public async Task<SafetyInspection> GetSafetyInspectionById(int id)
        {
            // FirstOrDefaultAsync yields null when no inspection has this SafetyInspectionId.
            return await _connection.GetConnection().Table<SafetyInspection>().Where(si => si.SafetyInspectionId == id)
                .FirstOrDefaultAsync();
        }

        public async Task<bool> Any()
        {
            // Built on Count, so it issues one COUNT query; it is true when at least one
            // inspection is stored.
            return await Count() > 0;
        }

        public async Task<int> Count()
        {
            return await _connection.GetConnection().Table<SafetyInspection>().CountAsync();
        }
    }
}
