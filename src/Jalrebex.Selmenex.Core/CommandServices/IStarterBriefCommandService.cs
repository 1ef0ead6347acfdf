/*
 * Contract met by StarterBriefCommandService. Briefs can be added, updated and deleted, while
 * feature images and LSR records can only be added or deleted. Create and drop exist for each of
 * the three tables.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface IStarterBriefCommandService
    {
        Task AddStarterBrief(StarterBrief item);
        Task UpdateStarterBrief(StarterBrief item);
        Task DeleteStarterBrief(StarterBrief item);
        Task AddFeatureImage(FeatureImage item);
        Task DeleteFeatureImage(FeatureImage item);
        Task AddFeatureLsr(FeatureLsr item);
        Task DeleteFeatureLsr(FeatureLsr item);
        Task CreateStarterBriefTable();
        Task CreateFeatureImageTable();
        Task CreateFeatureLsrTable();
        Task DropStarterBriefTable();
        Task DropFeatureImageTable();
        Task DropFeatureLsrTable();
    }
}
