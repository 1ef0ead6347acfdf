/*
 * Uploads the vehicle inspections stored on the device and clears them locally once the upload
 * succeeds. TransferMyVehicleInspections takes the records from GetAllToAdd and pairs each with
 * its answers in a DTO batch. An empty batch counts as success without a server call. ClearDown
 * runs only when Success is true, so inspections from a failed upload stay stored. An exception is
 * recorded and tracked and sets Success to false.
 */
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Dto;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Portable.Shared.interfaces;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VehicleInspection = Jalrebex.Selmenex.Domain.Sqlite.VehicleInspection;

namespace Jalrebex.Selmenex.Controllers
{
    public class UploadVehicleInspection : ProcessResult, ICommandAsync
    {
        private readonly ICommunicationHelper _communicationHelper;
        private readonly IVehicleInspectionController _vehicleInspectionController;
        private readonly IDataContainer _dataContainer;
        private readonly Profile _profile;

        public UploadVehicleInspection(ICommunicationHelper communicationHelper, Profile profile)
        {
            _communicationHelper = communicationHelper;
            // The inspection store and the data container are resolved from the app-wide service
            // provider.
            _vehicleInspectionController = StartUp.ServiceProvider.GetService<IVehicleInspectionController>();
            _dataContainer = StartUp.ServiceProvider.GetService<IDataContainer>();
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();

                VehicleInspectionDtos vehicleInspectionDtos;
                vehicleInspectionDtos = await TransferMyVehicleInspections();

                if (vehicleInspectionDtos.VehicleInspections.Count == 0)
                {
                    Success = true; //lets not send a blank arrow
                }
                else
                {
                    Success = await _communicationHelper.SaveVehicleInspections(vehicleInspectionDtos, _profile);
                }

                // Also true after an empty batch, so ClearDown runs then as well.
                if (Success)
                {
                    await _vehicleInspectionController.ClearDown();
                }

            }
            catch (Exception ex)
            {
                AddException(ex);
                AppCentreAnalytics.Error.Track(ex, null);
                // Reports a throw from either the upload or ClearDown as a failure.
                Success = false;
            }
            finally
            {
                EndProcess();
            }

            return true;
        }
        /// <summary>
        /// Reads from GetAllToAdd, then awaits the answers for each inspection by
        /// VehicleInspectionId and converts the inspection with ToDto; no images are gathered. The
        /// loop variable is typed as the Sqlite VehicleInspection named in the alias above. With
        /// nothing returned, the list is empty rather than null.
        /// </summary>
        public async Task<VehicleInspectionDtos> TransferMyVehicleInspections()
        {
            var dtos = new VehicleInspectionDtos
            {
                VehicleInspections = new List<VehicleInspectionDto>()
            };

            var vehicleInspections = await _vehicleInspectionController.GetAllToAdd();

            foreach (VehicleInspection inspection in vehicleInspections)
            {
                var answers = await _vehicleInspectionController.GetAnswersById(inspection.VehicleInspectionId);

                dtos.VehicleInspections.Add(inspection.ToDto(answers, _profile, _dataContainer));
            }

            return dtos;
        }
    }
}
