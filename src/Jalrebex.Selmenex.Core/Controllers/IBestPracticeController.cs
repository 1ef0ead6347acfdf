/*
 * Declares the local store for best practices and their child feature images and LSRs, and takes
 * sync support from IDataSync. The int passed to the per-parent getters is the parent's
 * BestPracticeId, as UploadBestPractice passes it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.Controllers
{
    public interface IBestPracticeController : IDataSync
    {
        Task<BestPractice> GetById(int id);
        Task<List<BestPractice>> GetAll();
        Task<List<FeatureImage>> GetAllFeatureImagesPerBP(int id);
        Task<FeatureImage> GetFeatureImageById(int id);
        Task<FeatureLsr> GetFeatureLsrById(int id);
        Task<List<FeatureLsr>> GetAllFeatureLsrsPerBp(int id);
        Task Update(BestPractice item);
        Task Add(BestPractice item);
        Task Delete(BestPractice item);
        Task Add(FeatureImage item);
        Task Delete(FeatureImage item);
        Task Add(FeatureLsr item);
        Task Delete(FeatureLsr item);
        Task DeleteAllLsrsForParent(int id);
        /// <summary>
        /// UploadBestPractice calls this only after an upload reports success.
        /// </summary>
        Task ClearDown();
    }
}
