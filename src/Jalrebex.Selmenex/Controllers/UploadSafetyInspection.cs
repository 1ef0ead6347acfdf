/*
 * Uploads the safety inspections stored on the device and clears them locally once the upload
 * succeeds. TransferMySafetyInspections takes the records from GetAllToAdd and pairs each with its
 * answers and images in a DTO batch. An empty batch counts as success without a server call.
 * ClearDown runs only when Success is true, so a failed upload leaves the inspections in place. An
 * exception is recorded and tracked and sets Success to false.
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

namespace Jalrebex.Selmenex.Controllers
{
    public class UploadSafetyInspection : ProcessResult, ICommandAsync
    {
        private readonly ICommunicationHelper _communicationHelper;
        private readonly ISafetyInspectionController _safetyInspectionController;
        private readonly IDataContainer _dataContainer;
        private readonly Profile _profile;

        public UploadSafetyInspection(ICommunicationHelper communicationHelper, Profile profile)
        {
            _communicationHelper = communicationHelper;
            // The inspection store and the data container are resolved from the app-wide service
            // provider, not supplied by the caller.
            _safetyInspectionController = StartUp.ServiceProvider.GetService<ISafetyInspectionController>();
            _dataContainer = StartUp.ServiceProvider.GetService<IDataContainer>();
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();

                SafetyInspectionDtos safetyInspections;
                safetyInspections = await TransferMySafetyInspections();
                if (safetyInspections.SafetyInspections.Count == 0)
                {
                    Success = true; //lets not send a blank arrow
                }
                else
                {
                    Success = await _communicationHelper.SaveSafetyInspections(safetyInspections, _profile);
                }

                // An empty batch also leaves Success true, so ClearDown runs then too.
                if (Success)
                {
                    await _safetyInspectionController.ClearDown();
                }

            }
            catch (Exception ex)
            {
                AddException(ex);
                AppCentreAnalytics.Error.Track(ex, null);
                // Marks a throw from either the upload or ClearDown as a failure.
                Success = false;
            }
            finally
            {
                EndProcess();
            }

            return true;
        }
        /// <summary>
        /// Reads from GetAllToAdd rather than GetAll. For each inspection it awaits the answers and
        /// then the images by SafetyInspectionId, and passes both with the profile and data
        /// container to ToDto. With nothing returned, the list is empty rather than null.
        /// </summary>
        public async Task<SafetyInspectionDtos> TransferMySafetyInspections()
        {
            var dtos = new SafetyInspectionDtos
            {
                SafetyInspections = new List<SafetyInspectionDto>()
            };

            var safetyInspections = await _safetyInspectionController.GetAllToAdd();

            foreach (var safetyInspection in safetyInspections)
            {
                var answers = await _safetyInspectionController.GetAnswersById(safetyInspection.SafetyInspectionId);
                var images = await _safetyInspectionController.GetImagesById(safetyInspection.SafetyInspectionId);

                dtos.SafetyInspections.Add(safetyInspection.ToDto(images, answers, _profile, _dataContainer));
            }

            return dtos;
        }
    }
}
