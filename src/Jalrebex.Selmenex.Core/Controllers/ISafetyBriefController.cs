/*
 * Declares the Task-based store contract for safety briefs and their FeatureImage and FeatureLsr
 * children. Each child can be read singly by its own id or listed by an int passed to the Per-Sb
 * methods.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Safety briefs
    /// <para>
    /// The interface implements <see cref="IDataSync"/>
    /// </para>
    /// </summary>
    public interface ISafetyBriefController :
        IDataSync
    {
        Task<SafetyBrief> GetById(int id);
        Task<List<SafetyBrief>> GetAll();
        Task<FeatureImage> GetFeatureImageById(int id);
        Task<List<FeatureImage>> GetAllFeatureImagesPerSb(int id);
        Task<FeatureLsr> GetFeatureLsrById(int id);
        Task<List<FeatureLsr>> GetAllFeatureLsrsPerSb(int id);

        Task Update(SafetyBrief item);
        /// <summary>
        /// Add and Delete are overloaded for SafetyBrief, FeatureImage and FeatureLsr, so the
        /// argument's compile-time type picks which record kind is written.
        /// </summary>
        Task Add(SafetyBrief item);
        Task Delete(SafetyBrief item);
        Task Add(FeatureImage item);
        Task Delete(FeatureImage item);
        Task Add(FeatureLsr item);
        Task Delete(FeatureLsr item);
        Task DeleteAllLsrsForParent(int id);
        Task ClearDown();
    }
}
