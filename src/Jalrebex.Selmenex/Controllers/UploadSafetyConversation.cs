/*
 * Uploads the safety conversations stored on the device, then clears the local copies once the
 * server confirms. TransferMySafetyConversations converts each record into a DTO batch. An empty
 * batch sets Success without a server call. ClearDown depends on Success, so after a failed upload
 * the conversations remain stored for a retry. An exception is recorded and tracked and sets
 * Success to false.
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
    public class UploadSafetyConversation : ProcessResult, ICommandAsync
    {
        private readonly ICommunicationHelper _communicationHelper;
        private readonly ISafetyConversationController _safetyConversationController;
        private readonly IDataContainer _dataContainer;
        private readonly Profile _profile;

        public UploadSafetyConversation(ICommunicationHelper communicationHelper, Profile profile)
        {
            _communicationHelper = communicationHelper;
            // The conversation store and the data container are taken from the app-wide service
            // provider, not passed in.
            _safetyConversationController = StartUp.ServiceProvider.GetService<ISafetyConversationController>();
            _dataContainer = StartUp.ServiceProvider.GetService<IDataContainer>();
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();

                SafetyConversationDtos safetyConversations;
                safetyConversations = await TransferMySafetyConversations();

                if (safetyConversations.SafetyConversations.Count == 0)
                {
                    Success = true; //lets not send a blank arrow
                }
                else
                {
                    Success = await _communicationHelper.SaveSafetyConversations(safetyConversations, _profile);
                }

                // An empty batch also reaches this point with Success true, so ClearDown runs in
                // that case too.
                if (Success)
                {
                    await _safetyConversationController.ClearDown();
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
        /// Each stored conversation is converted with ToDtoV2 using only the profile and the data
        /// container; no related records are fetched. With nothing stored, the list is empty rather
        /// than null.
        /// </summary>
        public async Task<SafetyConversationDtos> TransferMySafetyConversations()
        {
            var dtos = new SafetyConversationDtos
            {
                SafetyConversations = new List<SafetyConversationDto>()
            };

            var safetyConversations = await _safetyConversationController.GetAll();

            foreach (var conversation in safetyConversations)
            {
                dtos.SafetyConversations.Add(conversation.ToDtoV2(_profile, _dataContainer));
            }

            return dtos;
        }
    }
}
