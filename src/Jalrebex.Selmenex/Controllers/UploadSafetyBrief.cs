/*
 * Uploads the safety briefs stored on the device and clears them locally after a confirmed upload.
 * TransferMySafetyBriefs gathers each brief with its feature images and feature Lsrs into one DTO
 * batch. An empty batch counts as success without contacting the server. ClearDown runs only when
 * Success is true, so a failed upload keeps the briefs for a later attempt. Exceptions are
 * recorded and tracked, and Success becomes false.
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
    public class UploadSafetyBrief : ProcessResult, ICommandAsync
    {
        private readonly ICommunicationHelper _communicationHelper;
        private readonly ISafetyBriefController _safetyBriefController;
        private readonly Profile _profile;
        private readonly IDataContainer _dataContainer;

        public UploadSafetyBrief(ICommunicationHelper communicationHelper, Profile profile)
        {
            _communicationHelper = communicationHelper;
            // The brief store and the data container are resolved from the app-wide service
            // provider when the command is built.
            _safetyBriefController = StartUp.ServiceProvider.GetService<ISafetyBriefController>();
            _dataContainer = StartUp.ServiceProvider.GetService<IDataContainer>();
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();

                SafetyBriefDtos safetyBriefDtos;

                safetyBriefDtos = await TransferMySafetyBriefs();

                if (safetyBriefDtos.SafetyBriefs.Count == 0)
                {
                    Success = true; //lets not send a blank arrow
                }
                else
                {
                    Success = await _communicationHelper.SaveSafetyBriefs(safetyBriefDtos, _profile);
                }

                // Also true after an empty batch, so ClearDown runs then as well.
                if (Success)
                {
                    await _safetyBriefController.ClearDown();
                }

            }
            catch (Exception ex)
            {
                AddException(ex);
                AppCentreAnalytics.Error.Track(ex, null);
                // Set to false so that an exception thrown by the upload or by ClearDown counts as
                // a failure.
                Success = false;
            }
            finally
            {
                EndProcess();
            }

            return true;
        }
        /// <summary>
        /// For each brief, fetches its feature images and feature Lsrs by brief Id, one await after
        /// another, and passes them with the profile and data container to ToDto. With no briefs
        /// stored, the list is empty rather than null.
        /// </summary>
        private async Task<SafetyBriefDtos> TransferMySafetyBriefs()
        {
            var dtos = new SafetyBriefDtos
            {
                SafetyBriefs = new List<SafetyBriefDto>()
            };

            var safetyBriefs = await _safetyBriefController.GetAll();

            foreach (var safetyBrief in safetyBriefs)
            {
                var featureImages = await _safetyBriefController.GetAllFeatureImagesPerSb(safetyBrief.Id);
                var featureLsrs = await _safetyBriefController.GetAllFeatureLsrsPerSb(safetyBrief.Id);

                dtos.SafetyBriefs.Add(safetyBrief.ToDto(featureImages, featureLsrs, _profile, _dataContainer));
            }

            return dtos;
        }
    }
}
