/*
 * Declares asynchronous dust assessment reads, split into full and to-add lists, plus one by int
 * id, a matrix status lookup, and Any and Count from IBaseQueryService.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    public interface IDustAssessmentQueryService : IBaseQueryService
    {
        Task<List<DustAssessment>> GetAllMyDustAssessments();
        Task<List<DustAssessment>> GetAllMyDustAssessmentsToAdd();
        Task<DustAssessment> GetDustAssessmentById(int id);
        Task<DustAssessmentMatrix> GetMatrixStatus(DustAssessmentMatrix item);
    }
}
