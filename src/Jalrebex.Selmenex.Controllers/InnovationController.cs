/*
 * Wraps the innovation command and query services, ignoring null items on writes and returning
 * blank objects instead of null on reads. Delete looks the innovation up again by its id and
 * deletes that fetched record, not the object passed in. ClearDown resets the single innovation
 * table.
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
    public class InnovationController : IInnovationController, IDataSync
    {
        private readonly IInnovationCommandService _innovationCommandService;
        private readonly IInnovationQueryService _innovationQueryService;
        public InnovationController(IInnovationCommandService innovationCommandService, IInnovationQueryService innovationQueryService)
        {
            _innovationCommandService = innovationCommandService;
            _innovationQueryService = innovationQueryService;
        }

        public async Task Add(Innovation item)
        {
            if (item != null)
            {
                await _innovationCommandService.AddInnovation(item);
            }
        }

        public async Task ClearDown()
        {
            await _innovationCommandService.DropInnovationTable();
            await _innovationCommandService.CreateInnovationTable();
        }

        public async Task Delete(Innovation item)
        {
            if (item != null)
            {
                // The record handed to DeleteInnovation is the one GetById returns. When no row
                // matches, that is a new blank Innovation, since GetById never yields null.
                var innovation = await GetById(item.InnovationId);
                if (innovation != null)
                {
                    await _innovationCommandService.DeleteInnovation(innovation);
                }
            }
        }

        /// <summary>
        /// A null query result becomes a list with one default Innovation, so callers always
        /// receive at least one element.
        /// </summary>
        public async Task<List<Innovation>> GetAll()
        {
            var response = await _innovationQueryService.GetAllMyInnovations();
            if (response == null)
            {
                response = new List<Innovation>();
                response.Add(new Innovation());
            }

            return response;
        }

        public async Task<Innovation> GetById(int id)
        {
            var response = await _innovationQueryService.GetInnovationById(id);
            return response ?? new Innovation();
        }

        public async Task Update(Innovation item)
        {
            if (item != null)
            {
                await _innovationCommandService.UpdateInnovation(item);
            }
        }

        /// <summary>
        /// Delegates to the query service's Any, so that single call decides whether there is
        /// anything to sync.
        /// </summary>
        public async Task<bool> HasOutstandingChangesAsync()
        {
            return await _innovationQueryService.Any();
        }
    }
}
