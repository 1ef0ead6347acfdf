/*
 * Reads safety exchanges, their behaviour rows and their feature images from the SQLite database
 * behind ISafetyExchangeConnection using sqlite-net async queries. Exchanges can be fetched all at
 * once, only those with Status "a", or by SafetyExchangeId. Behaviour rows are fetched per
 * exchange, can be narrowed to one behaviour type, or can be reduced to the distinct header ids
 * they cover.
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
    public class SafetyExchangeQueryService : ISafetyExchangeQueryService
    {
        private readonly ISafetyExchangeConnection _connection;

        public SafetyExchangeQueryService(ISafetyExchangeConnection connection)
        {
            this._connection = connection;
        }

        public async Task<List<SafetyExchange>> GetAllMySafetyExchanges()
        {
            return await this._connection.GetConnection().Table<SafetyExchange>().ToListAsync();
        }

        public async Task<List<SafetyExchange>> GetAllMySafetyExchangesToAdd()
        {
            // Keeps only the rows whose Status is exactly "a".
            return await this._connection.GetConnection().Table<SafetyExchange>().Where(si => si.Status == "a").ToListAsync();
        }

        public async Task<SafetyExchange> GetSafetyExchangeById(int id)
        {
            return await _connection.GetConnection().Table<SafetyExchange>().Where(si => si.SafetyExchangeId == id)
                .FirstOrDefaultAsync();
        }

        public async Task<List<int>> GetBehaviourHeadersForSafetyExchange(int id)
        {
            var answers = await _connection.GetConnection().Table<SafetyExchangeBehaviour>().Where(p => p.SafetyExchangeId == id).ToListAsync();

            // Fetches all behaviour rows for the exchange, then groups them in memory and keeps
            // each group's key. The result is the distinct HeaderIds in order of first appearance:
            // rows with HeaderIds 3, 5, 3, 7 give [3, 5, 7], and no rows give an empty list.
            return answers.GroupBy(p => p.HeaderId).ToList().Select(p => p.Key).ToList();
        }

        public async Task<List<SafetyExchangeBehaviour>> GetSafetyExchangeBehavioursBySafetyExchangeId(int id)
        {
            return await _connection.GetConnection().Table<SafetyExchangeBehaviour>().Where(p => p.SafetyExchangeId == id).ToListAsync();
        }

        public async Task<List<SafetyExchangeBehaviour>> GetSafetyExchangeBehavioursBySafetyExchangeIdAndTypeId(int id, int typeId)
        {
            // Both conditions must hold, so a type with no rows for this exchange gives an empty
            // list.
            return await _connection.GetConnection().Table<SafetyExchangeBehaviour>().Where(p => p.SafetyExchangeId == id && p.BehaviourTypeId == typeId).ToListAsync();
        }

        /// <summary>
        /// Built on Count, so it issues one COUNT query over the exchange table.
        /// </summary>
        public async Task<bool> Any()
        {
            return await Count() > 0;
        }

        public async Task<int> Count()
        {
            return await _connection.GetConnection().Table<SafetyExchange>().CountAsync();
        }

        public async Task<List<FeatureImage>> GetFeatureImagesBySafetyExchangeId(int id)
        {
            // Matches FeatureImage rows on ParentId only; an id with no images gives an empty
            // list.
            return await _connection.GetConnection().Table<FeatureImage>().Where(fi => fi.ParentId == id)
                .ToListAsync();
        }

    }
}
