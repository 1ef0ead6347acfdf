/*
 * Routes vehicle inspection work to a command service for writes and a query service for reads,
 * covering inspections and their answers. Add, Update and Delete skip a null item. Deleting an
 * inspection first fetches its answers by VehicleInspectionId and removes each one, then removes
 * the inspection. Read methods replace a null result with a blank object or a one-item list.
 * ClearDown drops both tables and creates them again.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Controllers
{
    public class VehicleInspectionController : IVehicleInspectionController, IDataSync
    {
        /// <summary>
        /// Handles every write, including dropping and creating tables.
        /// </summary>
        private readonly IVehicleInspectionCommandService _vehicleInspectionCommandService;
        /// <summary>
        /// Serves the read methods and supplies the answers that Delete(VehicleInspection) removes.
        /// </summary>
        private readonly IVehicleInspectionQueryService _vehicleInspectionQueryService;

        public VehicleInspectionController(IVehicleInspectionCommandService vehicleInspectionCommandService,
            IVehicleInspectionQueryService vehicleInspectionQueryService)
        {
            _vehicleInspectionCommandService = vehicleInspectionCommandService;
            _vehicleInspectionQueryService = vehicleInspectionQueryService;
        }

        public async Task Add(VehicleInspection item)
        {
            if (item != null)
                await _vehicleInspectionCommandService.AddVehicleInspection(item).ConfigureAwait(false);
        }

        public async Task Add(VehicleInspectionAnswer item)
        {
            if (item != null)
                await _vehicleInspectionCommandService.AddVehicleInspectionAnswer(item).ConfigureAwait(false);
        }

        /// <summary>
        /// Drops the answer table before the inspection table and recreates them in the same order.
        /// Each step is awaited, so all stored rows are gone before recreation begins.
        /// </summary>
        public async Task ClearDown()
        {
            await _vehicleInspectionCommandService.DropVehicleInspectionAnswerTable().ConfigureAwait(false);
            await _vehicleInspectionCommandService.DropVehicleInspectionTable().ConfigureAwait(false);
            await _vehicleInspectionCommandService.CreateVehicleInspectionAnswerTable().ConfigureAwait(false);
            await _vehicleInspectionCommandService.CreateVehicleInspectionTable().ConfigureAwait(false);
        }

        /// <summary>
        /// Answers are removed one at a time before the inspection, so none keyed to its
        /// VehicleInspectionId remain. The loop expects a non-null list from the query service.
        /// </summary>
        public async Task Delete(VehicleInspection item)
        {
            if (item != null)
            {
                //first delete all answers
                var answers = await _vehicleInspectionQueryService.GetVehicleInspectionAnswersByInspectionId(item.VehicleInspectionId)
                    .ConfigureAwait(false);
                foreach (var answer in answers)
                {
                    await Delete(answer).ConfigureAwait(false);
                }
                
                //delete self
                await _vehicleInspectionCommandService.DeleteVehicleInspection(item).ConfigureAwait(false);
            }
        }

        public async Task Delete(VehicleInspectionAnswer item)
        {
            if (item != null)
                await _vehicleInspectionCommandService.DeleteVehicleInspectionAnswer(item).ConfigureAwait(false);
        }

        /// <summary>
        /// On a null query result the list holds one default VehicleInspection, so its Count is 1,
        /// not 0.
        /// </summary>
        public async Task<List<VehicleInspection>> GetAll()
        {
            var toReturn = await _vehicleInspectionQueryService.GetAllMyVehicleInspections().ConfigureAwait(false);
            if (toReturn == null)
            {
                toReturn = new List<VehicleInspection>();
                toReturn.Add(new VehicleInspection());
            }   
                
            return toReturn;
        }

        /// <summary>
        /// Reads from the completed-inspections query and uses the same one-placeholder fallback on
        /// null.
        /// </summary>
        public async Task<List<VehicleInspection>> GetAllToAdd()
        {
            var toReturn =
                await _vehicleInspectionQueryService.GetAllMyCompletedVehicleInspections().ConfigureAwait(false);
            if (toReturn == null)
            {
                toReturn = new List<VehicleInspection>();
                toReturn.Add(new VehicleInspection());
            }   

            return toReturn;
        }

        /// <summary>
        /// The id is the parent inspection's id. A null result yields one blank
        /// VehicleInspectionAnswer.
        /// </summary>
        public async Task<List<VehicleInspectionAnswer>> GetAnswersById(int id)
        {
            var toReturn = await _vehicleInspectionQueryService.GetVehicleInspectionAnswersByInspectionId(id)
                .ConfigureAwait(false);
            if (toReturn == null)
            {
                toReturn = new List<VehicleInspectionAnswer>();
                toReturn.Add(new VehicleInspectionAnswer());
            }   

            return toReturn;
        }

        /// <summary>
        /// A missing inspection comes back as a new VehicleInspection with default values.
        /// </summary>
        public async Task<VehicleInspection> GetById(int id)
        {
            var toReturn = await _vehicleInspectionQueryService.GetVehicleInspectionById(id).ConfigureAwait(false);
            if (toReturn == null)
                toReturn = new VehicleInspection();

            return toReturn;
        }

        public async Task Update(VehicleInspection item)
        {
            if (item != null)
                await _vehicleInspectionCommandService.UpdateVehicleInspection(item).ConfigureAwait(false);
        }

        public async Task Update(VehicleInspectionAnswer item)
        {
            if (item != null)
                await _vehicleInspectionCommandService.UpdateVehicleInspectionAnswer(item).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns whatever the query service's Any reports, with no state kept here.
        /// </summary>
        public async Task<bool> HasOutstandingChangesAsync()
        {
            return await _vehicleInspectionQueryService.Any().ConfigureAwait(false);
        }

        
    }
}
