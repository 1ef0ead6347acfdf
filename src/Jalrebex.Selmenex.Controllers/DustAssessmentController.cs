/*
 * Wraps the dust assessment command and query services, passing non-null items through to add,
 * update and delete, and shielding reads from null results. GetAll and GetAllToAdd replace a null
 * result with a list of one blank DustAssessment. GetById and GetMatrixStatus return a new blank
 * object instead of null. ClearDown drops and recreates the single table, and
 * HasOutstandingChangesAsync defers to the query service's Any.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Controllers
{
    public class DustAssessmentController : IDustAssessmentController, IDataSync
    {
        private readonly IDustAssessmentCommandService _dustAssessmentCommandService;
        private readonly IDustAssessmentQueryService _dustAssessmentQueryService;
        public DustAssessmentController(IDustAssessmentCommandService dustAssessmentCommandService, IDustAssessmentQueryService dustAssessmentQueryService)
        {
            _dustAssessmentCommandService = dustAssessmentCommandService;
            _dustAssessmentQueryService = dustAssessmentQueryService;
        }

        public async Task Add(DustAssessment item)
        {
            if (item != null)
            {
                await _dustAssessmentCommandService.AddDustAssessment(item);
            }
        }

        public async Task ClearDown()
        {
            await _dustAssessmentCommandService.DropDustAssessmentTable();
            await _dustAssessmentCommandService.CreateDustAssessmentTable();
        }

        /// <summary>
        /// A null item is ignored. No child records are removed first here, unlike the best
        /// practice and close call deletes.
        /// </summary>
        public async Task Delete(DustAssessment item)
        {
            if (item != null)
            {
                await _dustAssessmentCommandService.DeleteDustAssessment(item);
            }
        }

        public async Task<List<DustAssessment>> GetAll()
        {
            var response = await _dustAssessmentQueryService.GetAllMyDustAssessments();
            if (response == null)
            {
                response = new List<DustAssessment>();
                response.Add(new DustAssessment());
            }

            return response;
        }

        /// <summary>
        /// Uses the same null fallback as GetAll, but over the query service's to-add selection. A
        /// caller working from this list sees one blank entry when the query returns null.
        /// </summary>
        public async Task<List<DustAssessment>> GetAllToAdd()
        {
            var response = await _dustAssessmentQueryService.GetAllMyDustAssessmentsToAdd();
            if (response == null)
            {
                response = new List<DustAssessment>();
                response.Add(new DustAssessment());
            }

            return response;
        }

        public async Task<DustAssessment> GetById(int id)
        {
            var response = await _dustAssessmentQueryService.GetDustAssessmentById(id);
            return response ?? new DustAssessment();
        }

        /// <summary>
        /// The passed matrix is the query input. A null answer comes back as a new
        /// DustAssessmentMatrix, never null.
        /// </summary>
        public async Task<DustAssessmentMatrix> GetMatrixStatus(DustAssessmentMatrix item)
        {
            var response = await _dustAssessmentQueryService.GetMatrixStatus(item);
            return response ?? new DustAssessmentMatrix();
        }

        public async Task Update(DustAssessment item)
        {
            if (item != null)
            {
                await _dustAssessmentCommandService.UpdateDustAssessment(item);
            }
        }

        public async Task<bool> HasOutstandingChangesAsync()
        {
            return await _dustAssessmentQueryService.Any();
        }
    }
}
