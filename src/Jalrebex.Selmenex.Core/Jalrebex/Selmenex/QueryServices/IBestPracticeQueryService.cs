/*
 * Declares asynchronous reads of best practices and their FeatureImage and FeatureLsr children. It
 * inherits Any and Count from IBaseQueryService, which the first using brings in from another
 * namespace.
 */
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.QueryServices
{
    public interface IBestPracticeQueryService : IBaseQueryService
    {
        Task<List<BestPractice>> GetAllMyBestPractice();
        Task<BestPractice> GetBestPracticeById(int id);
        Task<List<FeatureImage>> GetFeatureImagesByBestPracticeId(int id);
        Task<FeatureImage> GetImageByFeatureImageId(int id);
        Task<List<FeatureLsr>> GetFeatureLsrsByBestPracticeId(int id);
        Task<FeatureLsr> GetLsrByFeatureLsrId(int id);
    }
}
