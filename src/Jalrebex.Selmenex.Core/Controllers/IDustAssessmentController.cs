/*
 * Declares the Task-based contract for a dust assessment store. It offers reads by int id, full
 * and to-add lists, add, update, delete, a clear-down call and, through IDataSync, the
 * outstanding-changes check.
 */
using System.Collections.Generic;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Dust Assessments
    /// <para>
    /// The interface implements <see cref="IDataSync"/>
    /// </para>
    /// </summary>
    public interface IDustAssessmentController :
        IDataSync
    {
        Task<DustAssessment> GetById(int id);
        Task<List<DustAssessment>> GetAll();

        Task<List<DustAssessment>> GetAllToAdd();
        Task<DustAssessmentMatrix> GetMatrixStatus(DustAssessmentMatrix item);
        Task Update(DustAssessment item);
        Task Add(DustAssessment item);
        Task Delete(DustAssessment item);
        Task ClearDown();
    }
}
