/*
 * Declares asynchronous reads of starter briefs and their FeatureImage and FeatureLsr children,
 * each child listed by an int id or fetched singly, plus the inherited Any and Count.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    public interface IStarterBriefQueryService : IBaseQueryService
    {
        Task<List<StarterBrief>> GetAllMyStarterBrief();
        Task<StarterBrief> GetStarterBriefById(int id);
        Task<List<FeatureImage>> GetFeatureImagesByStarterBriefId(int id);
        Task<FeatureImage> GetImageByFeatureImageId(int id);
        Task<List<FeatureLsr>> GetFeatureLsrsByStarterBriefId(int id);
        Task<FeatureLsr> GetLsrByFeatureLsrId(int id);
    }
}
