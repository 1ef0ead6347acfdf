using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Safety Conversations
    /// <para>
    /// The interface implements <see cref="IDataSync"/>
    /// </para>
    /// </summary>
    public interface ISafetyConversationController :
        IDataSync
    {
        /// <summary>
        /// Looks up one conversation by its local integer id.
        /// </summary>
        Task<SafetyConversation> GetById(int id);
        Task<List<SafetyConversation>> GetAll();

        Task Update(SafetyConversation item);
        Task Add(SafetyConversation item);
        Task Delete(SafetyConversation item);
        /// <summary>
        /// Clears all local conversations, including those not yet synced.
        /// </summary>
        Task ClearDown();
    }
}
