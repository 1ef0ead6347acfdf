/*
 * Manages safety conversations, passing writes to a command service and reads to a query service,
 * and ignores null items on add, update and delete. Read methods never return null: a missing list
 * becomes a one-element list holding a default conversation, and a missing record becomes a new
 * default conversation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Controllers
{
    public class SafetyConversationController : ISafetyConversationController, IDataSync
    {
        private readonly ISafetyConversationCommandService _safetyConversationCommandService;
        private readonly ISafetyConversationQueryService _safetyConversationQueryService;

        public SafetyConversationController(ISafetyConversationCommandService safetyConversationCommandService, ISafetyConversationQueryService safetyConversationQueryService)
        {
            _safetyConversationCommandService = safetyConversationCommandService;
            _safetyConversationQueryService = safetyConversationQueryService;
        }

        public async Task Add(SafetyConversation item)
        {
            if (item != null)
                await _safetyConversationCommandService.AddSafetyConversation(item);
        }

        public async Task ClearDown()
        {
            // Dropping and then recreating the table discards every stored conversation.
            await _safetyConversationCommandService.DropSafetyConversationTable();
            await _safetyConversationCommandService.CreateSafetyConversationTable();
        }

        public async Task Delete(SafetyConversation item)
        {
            if (item != null)
                await _safetyConversationCommandService.DeleteSafetyConversation(item);
        }


        public async Task<List<SafetyConversation>> GetAll()
        {
            // An empty list from the service passes through unchanged, and only null is replaced
            // with the single placeholder.
            var items = await _safetyConversationQueryService.GetAllMySafetyConversations();
            if(items == null)
            {
                items = new List<SafetyConversation>();
                items.Add(new SafetyConversation());
            }
            return items;
        }

        public async Task<SafetyConversation> GetById(int id)
        {
            // Because of the null-coalescing fallback, a lookup for an unknown id gives a blank
            // conversation. Callers must check its contents rather than test for null.
            return await _safetyConversationQueryService.GetSafetyConversationById(id) ?? new SafetyConversation();
        }
        public async Task Update(SafetyConversation item)
        {
            if (item != null)
                await _safetyConversationCommandService.UpdateSafetyConversation(item);
        }

        public async Task<bool> HasOutstandingChangesAsync()
        {
            // Reports pending changes exactly as the query service's Any does.
            return await _safetyConversationQueryService.Any();
        }
    }
}
