/*
 * Declares the Task-based store contract for starter briefs with their FeatureImage and FeatureLsr
 * children. Its member set matches ISafetyBriefController's and differs only in the parent entity
 * type.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Starter briefs
    /// <para>
    /// The interface implements <see cref="IDataSync"/>
    /// </para>
    /// </summary>
    public interface IStarterBriefController :
        IDataSync
    {
        Task<StarterBrief> GetById(int id);
        Task<List<StarterBrief>> GetAll();
        Task<FeatureImage> GetFeatureImageById(int id);
        Task<List<FeatureImage>> GetAllFeatureImagesPerSb(int id);
        Task<FeatureLsr> GetFeatureLsrById(int id);
        Task<List<FeatureLsr>> GetAllFeatureLsrsPerSb(int id);

        Task Update(StarterBrief item);
        Task Add(StarterBrief item);
        Task Delete(StarterBrief item);
        Task Add(FeatureImage item);
        Task Delete(FeatureImage item);
        /// <summary>
        /// Called with a parent int id rather than a FeatureLsr instance, unlike the
        /// Delete(FeatureLsr) overload below it.
        /// </summary>
        Task DeleteAllLsrsForParent(int id);
        Task Add(FeatureLsr item);
        Task Delete(FeatureLsr item);
        Task ClearDown();
    }
}
