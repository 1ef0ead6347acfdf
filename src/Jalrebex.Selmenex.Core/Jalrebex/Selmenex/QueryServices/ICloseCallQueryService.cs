/*
 * Declares asynchronous reads of close calls with their HazardImage and FeatureLsr children, each
 * child fetched singly by its own id or listed by an int id, plus the inherited Any and Count.
 */
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.QueryServices
{
    public interface ICloseCallQueryService : IBaseQueryService
    {
        Task<List<CloseCall>> GetAllMyCloseCalls();
        Task<CloseCall> GetCloseCallById(int id);
        Task<List<HazardImage>> GetHazardImagesByCloseCallId(int id);
        Task<HazardImage> GetImageByHazardImageId(int id);
        Task<List<FeatureLsr>> GetFeatureLsrsByCloseCallId(int id);
        Task<FeatureLsr> GetLsrByFeatureLsrId(int id);
    }
}
