/*
 * Declares asynchronous safety inspection reads: full and to-add lists, one by id, its
 * FeatureImage and answer records, header ids as plain ints, plus Any and Count from
 * IBaseQueryService.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    public interface ISafetyInspectionQueryService : IBaseQueryService
    {
        Task<List<SafetyInspection>> GetAllMySafetyInspections();
        Task<List<SafetyInspection>> GetAllMySafetyInspectionsToAdd();
        Task<SafetyInspection> GetSafetyInspectionById(int id);
        Task<List<FeatureImage>> GetFeatureImagesBySafetyInspectionId(int id);
        Task<FeatureImage> GetImageByFeatureImageId(int id);
        Task<List<SafetyInspectionAnswer>> GetSafetyInspectionAnswersByInspectionId(int id);
        Task<List<int>> GetInspectionHeadersForInspection(int id);
    }
}
