/*
 * Declares asynchronous reads of safety briefs and their FeatureImage and FeatureLsr children,
 * each child listed by an int id or fetched singly, plus the inherited Any and Count.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    public interface ISafetyBriefQueryService : IBaseQueryService
    {
        Task<List<SafetyBrief>> GetAllMySafetyBrief();
        Task<SafetyBrief> GetSafetyBriefById(int id);
        Task<List<FeatureImage>> GetFeatureImagesBySafetyBriefId(int id);
        Task<FeatureImage> GetImageByFeatureImageId(int id);
        Task<List<FeatureLsr>> GetFeatureLsrsBySafetyBriefId(int id);
        Task<FeatureLsr> GetLsrByFeatureLsrId(int id);
    }
}
