/*
 * Adds, updates and deletes safety conversations and creates or drops their table; every operation
 * returns a task for the caller to await.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface ISafetyConversationCommandService
    {
        Task AddSafetyConversation(SafetyConversation item);
        Task CreateSafetyConversationTable();
        Task DeleteSafetyConversation(SafetyConversation item);
        Task DropSafetyConversationTable();
        Task UpdateSafetyConversation(SafetyConversation item);
    }
}
