/*
 * Declares asynchronous safety conversation reads, a list and one record by int id, plus the
 * inherited Any and Count.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    public interface ISafetyConversationQueryService : IBaseQueryService
    {
        Task<List<SafetyConversation>> GetAllMySafetyConversations();
        Task<SafetyConversation> GetSafetyConversationById(int id);
    }
}
