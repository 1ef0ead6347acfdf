using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.QueryServices
{
    /// <summary>
    /// Async reads of locally stored safety exchanges and their behaviour answers.
    /// </summary>
    public class SafetyExchangeQueryService : ISafetyExchangeQueryService
    {
        private readonly ISafetyExchangeConnection _connection;

        public SafetyExchangeQueryService(ISafetyExchangeConnection connection)
        {
            this._connection = connection;
        }

        public async Task<List<SafetyExchange>> GetAllMySafetyExchanges()
        {
            var results = await this._connection.GetConnection().Table<SafetyExchange>().ToListAsync();
            return results;
        }

        public async Task<List<SafetyExchange>> GetAllMySafetyExchangesToAdd()
        {
            // Only rows whose Status equals "a" are returned; any other or null status is
            // excluded.
            var results = await this._connection.GetConnection().Table<SafetyExchange>().Where(si => si.Status == "a").ToListAsync();
            return results;
        }

        public async Task<SafetyExchange> GetSafetyExchangeById(int id)
        {
            var results = await _connection.GetConnection().Table<SafetyExchange>().Where(si => si.SafetyExchangeId == id)
                .FirstOrDefaultAsync();

            return results;
        }

        public async Task<List<int>> GetBehaviourHeadersForSafetyExchange(int id)
        {
            var answers = await _connection.GetConnection().Table<SafetyExchangeBehaviour>().Where(p => p.SafetyExchangeId == id).ToListAsync();

            // Gives the distinct header ids in first-seen order. For answers with headers 3, 3, 5
            // the result is [3, 5]; no answers gives an empty list.
            var results = answers.GroupBy(p => p.HeaderId).ToList().Select(p => p.Key).ToList();

            return results;
        }

        public async Task<List<SafetyExchangeBehaviour>> GetSafetyExchangeBehavioursBySafetyExchangeId(int id)
        {
            var results = await _connection.GetConnection().Table<SafetyExchangeBehaviour>().Where(p => p.SafetyExchangeId == id).ToListAsync();
            return results;
        }

        public async Task<List<SafetyExchangeBehaviour>> GetSafetyExchangeBehavioursBySafetyExchangeIdAndTypeId(int id, int typeId)
        {
            // Both the exchange id and the behaviour type must match.
            var results = await _connection.GetConnection().Table<SafetyExchangeBehaviour>().Where(p => p.SafetyExchangeId == id && p.BehaviourTypeId == typeId).ToListAsync();
            return results;
        }

        public async Task<bool> Any()
        {
            var count = await Count();

            return count > 0;
        }

        public async Task<int> Count()
        {
            var results = await _connection.GetConnection().Table<SafetyExchange>().CountAsync();
            return results;
        }

        public async Task<List<FeatureImage>> GetFeatureImagesBySafetyExchangeId(int id)
        {
            // Filters on ParentId alone, so images stored under another record type with the same
            // numeric id are included too.
            var results = await _connection.GetConnection().Table<FeatureImage>().Where(fi => fi.ParentId == id)
                .ToListAsync();

            return results;
        }

    }
}
