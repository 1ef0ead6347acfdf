/*
 * Collects every best practice held locally and converts each, with its feature images and LSRs,
 * into one BestPracticeDtos batch. It sends the batch through ICommunicationHelper and, on
 * success, clears the local store. Execute is the only entry point, and StartProcess and
 * EndProcess bracket its work. Failures end up in the inherited exception and Success state
 * instead of propagating to the caller.
 */
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Controllers;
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
    /// <summary>
    /// Uploads all stored best practices with their feature images and LSRs, then clears local
    /// storage once the upload succeeds. The result goes into Success, not the return value.
    /// </summary>
    public class UploadBestPractice : ProcessResult, ICommandAsync
    {
        private readonly ICommunicationHelper _communicationHelper;
        private readonly IBestPracticeController _bestPracticeController;
        private readonly IDataContainer _dataContainer;
        private readonly Profile _profile;

        /// <summary>
        /// Only the communication helper and profile come in as arguments. The other two services
        /// are resolved from StartUp.ServiceProvider here, so the provider must be built before
        /// this class is created.
        /// </summary>
        public UploadBestPractice(ICommunicationHelper communicationHelper, Profile profile)
        {
            _communicationHelper = communicationHelper;
            _bestPracticeController = StartUp.ServiceProvider.GetService<IBestPracticeController>();
            _dataContainer = StartUp.ServiceProvider.GetService<IDataContainer>();
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();
                var bestPractices = await TransferMyBestPractices();
                // With nothing stored the server is not called, yet Success is true, so ClearDown
                // still runs on the empty store.
                if (bestPractices.BestPractices.Count == 0)
                {
                    Success = true;
                }
                else
                {
                    Success = await _communicationHelper.SaveBestPractices(bestPractices, _profile);
                }
                if (Success)
                {
                    // Runs only when Success is true; after a failed or thrown upload the local
                    // records stay in place.
                    await _bestPracticeController.ClearDown();
                }
            }
            catch (Exception e)
            {
                // Any exception, whether from reading, sending or clearing, is recorded, reported
                // to App Center and sets Success to false.
                AddException(e);
                AppCentreAnalytics.Error.Track(e);
                Success = false;
            }
            finally
            {
                EndProcess();
            }
            return true;
        }

        /// <summary>
        /// One GetAll query, then two child queries per best practice keyed by its BestPracticeId.
        /// The output keeps GetAll's order.
        /// </summary>
        private async Task<BestPracticeDtos> TransferMyBestPractices()
        {
            var dtos = new BestPracticeDtos
            {
                BestPractices = new List<BestPracticeDto>()
            };

            foreach (var bestPractice in await _bestPracticeController.GetAll())
            {
                var images = await _bestPracticeController.GetAllFeatureImagesPerBP(bestPractice.BestPracticeId);
                var lsrs = await _bestPracticeController.GetAllFeatureLsrsPerBp(bestPractice.BestPracticeId);
                dtos.BestPractices.Add(bestPractice.ToDto(images, lsrs, _profile, _dataContainer));
            }

            return dtos;
        }
    }
}
