/*
 * Reads safety conversations from the SQLite database behind ISafetyConversationConnection through
 * sqlite-net async queries. It returns all rows, one row by SafetyConversationId, a count, or an
 * emptiness check built on that count.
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
    public class SafetyConversationQueryService : ISafetyConversationQueryService
    {
        private readonly ISafetyConversationConnection _connection;

        public SafetyConversationQueryService(ISafetyConversationConnection connection)
        {
            this._connection = connection;
        }

        public async Task<List<SafetyConversation>> GetAllMySafetyConversations()
        {
            return await this._connection.GetConnection().Table<SafetyConversation>().ToListAsync();
        }

        public async Task<SafetyConversation> GetSafetyConversationById(int id)
        {
            // Looks up by SafetyConversationId and yields null when no row matches.
            return await _connection.GetConnection().Table<SafetyConversation>().Where(sc => sc.SafetyConversationId == id)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Delegates to Count, so the emptiness check costs one COUNT query; it is true when at
        /// least one conversation is stored.
        /// </summary>
        public async Task<bool> Any()
        {
            return await Count() > 0;
        }

        public async Task<int> Count()
        {
            return await _connection.GetConnection().Table<SafetyConversation>().CountAsync();
        }
    }
}
