using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Safety Exchanges
    /// <para>
    /// The interface implements <see cref="IDataSync"/>
    /// And an additional method to delete all behaviours for a Safety Exchange using the <see cref="DeleteAllSafetyExchangeBehaviours(int)"/>
    /// </para>
    /// </summary>
    public interface ISafetyExchangeController :
        IDataSync
    {
        Task<List<SafetyExchange>> GetAll();
        /// <summary>
        /// Returns only the exchanges still waiting to be added on the server.
        /// </summary>
        Task<List<SafetyExchange>> GetAllToAdd();
        Task<SafetyExchange> GetById(int id);

        Task Update(SafetyExchange item);
        Task Add(SafetyExchange item);
        Task Delete(SafetyExchange item);
        Task Update(SafetyExchangeBehaviour item);
        Task Add(SafetyExchangeBehaviour item);
        Task Delete(SafetyExchangeBehaviour item);
        /// <summary>
        /// Takes the exchange id and removes every behaviour row it has.
        /// </summary>
        Task DeleteAllSafetyExchangeBehaviours(int id);
        Task ClearDown();

        /// <summary>
        /// The id is the parent exchange's id, not a behaviour's own id.
        /// </summary>
        Task<List<SafetyExchangeBehaviour>> GetSafetyExchangeBehavioursById(int id);
        /// <summary>
        /// Narrows the exchange's behaviours to one behaviour type.
        /// </summary>
        Task<List<SafetyExchangeBehaviour>> GetSafetyExchangeBehavioursByIdAndTypeId(int id, int typeId);
        /// <summary>
        /// Returns the ids of the behaviour headers used by this exchange.
        /// </summary>
        Task<List<int>> GetHeadersById(int id);
        Task Delete(FeatureImage item);
        Task Add(FeatureImage item);
        /// <summary>
        /// Takes the parent exchange id and returns all images attached to it.
        /// </summary>
        Task<List<FeatureImage>> GetAllFeatureImagesBySE(int id);
    }
}
