/*
 * Write operations for dust assessments and two tables, one for assessments and one for a matrix.
 * The matrix has table methods here but no row methods.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface IDustAssessmentCommandService
    {
        Task AddDustAssessment(DustAssessment item);
        Task CreateDustAssessmentMatrixTable();
        Task CreateDustAssessmentTable();
        Task DeleteDustAssessment(DustAssessment item);
        Task DropDustAssessmentMatrixTable();
        Task DropDustAssessmentTable();
        Task UpdateDustAssessment(DustAssessment item);
    }
}
