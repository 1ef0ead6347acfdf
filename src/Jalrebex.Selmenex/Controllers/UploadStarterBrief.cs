/*
 * Uploads the starter briefs stored on the device and clears them locally after a confirmed
 * upload. TransferMyStarterBriefs collects each brief with its feature images and feature Lsrs
 * into a DTO batch. An empty batch sets Success to true without calling the server. ClearDown runs
 * only when Success is true, so briefs from a failed upload are kept for the next attempt. An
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
    public class UploadStarterBrief : ProcessResult, ICommandAsync
    {
        private readonly ICommunicationHelper _communicationHelper;
        private readonly IStarterBriefController _starterBriefController;
        private readonly Profile _profile;
        private readonly IDataContainer _dataContainer;

        public UploadStarterBrief(ICommunicationHelper communicationHelper, Profile profile)
        {
            _communicationHelper = communicationHelper;
            // The starter brief store and the data container come from the app-wide service
            // provider.
            _starterBriefController = StartUp.ServiceProvider.GetService<IStarterBriefController>();
            _dataContainer = StartUp.ServiceProvider.GetService<IDataContainer>();
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();

                StarterBriefDtos starterBriefDtos;

                starterBriefDtos = await TransferMyStarterBriefs();

                if (starterBriefDtos.StarterBriefs.Count == 0)
                {
                    Success = true; //lets not send a blank arrow
                }
                else
                {
                    Success = await _communicationHelper.SaveStarterBriefs(starterBriefDtos, _profile);
                }

                // Also true when the batch was empty, so ClearDown runs in that case as well.
                if (Success)
                {
                    await _starterBriefController.ClearDown();
                }

            }
            catch (Exception ex)
            {
                AddException(ex);
                AppCentreAnalytics.Error.Track(ex, null);
                // Set to false so that a throw from the upload or from ClearDown is treated as a
                // failure.
                Success = false;
            }
            finally
            {
                EndProcess();
            }

            return true;
        }
        /// <summary>
        /// For each brief, awaits its feature images and then its feature Lsrs by brief Id, and
        /// passes them with the profile and data container to ToDto. With no briefs stored, the
        /// list is empty rather than null.
        /// </summary>
        private async Task<StarterBriefDtos> TransferMyStarterBriefs()
        {
            var dtos = new StarterBriefDtos
            {
                StarterBriefs = new List<StarterBriefDto>()
            };

            var starterBriefs = await _starterBriefController.GetAll();

            foreach (var starterBrief in starterBriefs)
            {
                var featureImages = await _starterBriefController.GetAllFeatureImagesPerSb(starterBrief.Id);
                var featureLsrs = await _starterBriefController.GetAllFeatureLsrsPerSb(starterBrief.Id);

                dtos.StarterBriefs.Add(starterBrief.ToDto(featureImages, featureLsrs, _profile, _dataContainer));
            }

            return dtos;
        }
    }
}
