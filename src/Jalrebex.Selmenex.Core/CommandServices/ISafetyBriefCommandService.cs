/*
 * Write and table operations for safety briefs, feature images and feature LSR records. Only the
 * brief itself can be updated; images and LSR records are only added or deleted. Create each table
 * before writing to it.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface ISafetyBriefCommandService
    {
        Task AddSafetyBrief(SafetyBrief item);
        Task AddFeatureImage(FeatureImage item);
        Task CreateSafetyBriefTable();
        Task CreateFeatureImageTable();
        Task AddFeatureLsr(FeatureLsr item);
        Task DeleteFeatureLsr(FeatureLsr item);
        Task DropFeatureLsrTable();
        Task CreateFeatureLsrTable();
        Task DeleteSafetyBrief(SafetyBrief item);
        Task DeleteFeatureImage(FeatureImage item);
        Task DropSafetyBriefTable();
        Task DropFeatureImageTable();
        Task UpdateSafetyBrief(SafetyBrief item);
    }
}
