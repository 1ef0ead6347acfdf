/*
 * Declares asynchronous safety exchange reads: full and to-add lists, one by id, its behaviours,
 * header ids and FeatureImage records, plus the inherited Any and Count.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    public interface ISafetyExchangeQueryService : IBaseQueryService
    {
        Task<List<SafetyExchange>> GetAllMySafetyExchanges();
        Task<List<SafetyExchange>> GetAllMySafetyExchangesToAdd();
        Task<SafetyExchange> GetSafetyExchangeById(int id);
        Task<List<SafetyExchangeBehaviour>> GetSafetyExchangeBehavioursBySafetyExchangeId(int id);
        /// <summary>
        /// Narrows the behaviour records by a second int, typeId, as well as by the exchange id.
        /// </summary>
        Task<List<SafetyExchangeBehaviour>> GetSafetyExchangeBehavioursBySafetyExchangeIdAndTypeId(int id, int typeId);
        Task<List<int>> GetBehaviourHeadersForSafetyExchange(int id);
        Task<List<FeatureImage>> GetFeatureImagesBySafetyExchangeId(int id);
    }
}
