/*
 * Write and table operations for safety exchanges, their behaviour records and feature images.
 * Exchanges and behaviours can be updated, while feature images are only added or deleted. Each of
 * the three tables is handled on its own, so dropping one leaves the other two and their rows in
 * place.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface ISafetyExchangeCommandService
    {
        Task AddSafetyExchange(SafetyExchange item);
        Task AddSafetyExchangeBehaviour(SafetyExchangeBehaviour item);
        Task AddFeatureImage(FeatureImage item);
        Task CreateSafetyExchangeBehaviourTable();
        Task CreateSafetyExchangeTable();
        Task CreateFeatureImageTable();
        Task DeleteSafetyExchange(SafetyExchange item);
        Task DeleteSafetyExchangeBehaviour(SafetyExchangeBehaviour item);
        Task DeleteFeatureImage(FeatureImage item);
        Task DropSafetyExchangeBehaviourTable();
        Task DropSafetyExchangeTable();
        Task DropFeatureImageTable();
        Task UpdateSafetyExchange(SafetyExchange item);
        Task UpdateSafetyExchangeBehaviour(SafetyExchangeBehaviour item);
    }
}
