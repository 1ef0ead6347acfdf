/*
 * Uploads all locally stored close calls to the service as one batch and empties the local
 * close-call store once the service accepts them.
 */
using Jalrebex.Selmenex.Dto;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Domain.Structures;
using Profile = Jalrebex.Selmenex.Domain.Structures.Profile;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Portable.Shared.interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.Controllers
{
    public class UploadCloseCall : ProcessResult, ICommandAsync
    {
        private readonly ICommunicationHelper _communicationHelper;
        private readonly ICloseCallController _closeCallController;
        private readonly IDataContainer _dataContainer;
        private readonly Profile _profile;
        /// <summary>
        /// The close-call controller and data container come from StartUp.ServiceProvider. Only the
        /// communication helper and the profile are passed in by the caller.
        /// </summary>
        public UploadCloseCall(ICommunicationHelper communicationHelper, Profile profile)
        {
            _communicationHelper = communicationHelper;
            _closeCallController = StartUp.ServiceProvider.GetService<ICloseCallController>();
            _dataContainer = StartUp.ServiceProvider.GetService<IDataContainer>();
            _profile = profile;
        }

        /// <summary>
        /// Runs between StartProcess and EndProcess, with EndProcess in finally so it runs on every
        /// path. The outcome goes into Success and any exception into AddException. The returned
        /// value is true in every case, so callers must read Success.
        /// </summary>
        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();
                var closeCalls = await TransferMyCloseCalls();
                // When there is nothing to send, no request is made and Success is set to true, so
                // ClearDown still runs.
                if (closeCalls.CloseCalls.Count == 0)
                {
                    Success = true;
                }
                else
                {
                    Success = await _communicationHelper.SaveCloseCalls(closeCalls, _profile);
                }
                // ClearDown follows only a successful post, so a rejected or failed upload leaves
                // the local records in place.
                if (Success)
                {
                    await _closeCallController.ClearDown();
                }
            }
            catch (Exception e)
            {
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
        /// Builds one DTO per stored close call. Each call's images and featureLSRs are loaded by
        /// CloseCallId, so every record costs two extra controller queries before conversion with
        /// ToDtoV2.
        /// </summary>
        private async Task<CloseCallDtos> TransferMyCloseCalls()
        {
            var closeCalls = new CloseCallDtos()
            {
                CloseCalls = new List<CloseCallDto>()
            };


            var allCloseCalls = await _closeCallController.GetAll();
            foreach (CloseCall item in allCloseCalls)
            {
                var images = await _closeCallController.GetAllImagesByCC(item.CloseCallId);
                var featureLSRs = await _closeCallController.GetAllFeatureLsrsPerCc(item.CloseCallId);
                var cc = item.ToDtoV2(images, featureLSRs, _profile, _dataContainer);
                closeCalls.CloseCalls.Add(cc);
            }
            return closeCalls;
        }
    }
}
