/*
 * Uploads the safety exchanges stored on the device and clears them locally after a confirmed
 * upload. TransferMySafetyExchanges pairs each exchange with its behaviours and feature images to
 * build a DTO batch. An empty batch sets Success to true and skips the server call. ClearDown runs
 * only when Success is true, so unsent exchanges survive a failure. Exceptions are recorded and
 * tracked, and Success becomes false.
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
    public class UploadSafetyExchange : ProcessResult, ICommandAsync
    {
        private readonly ICommunicationHelper _communicationHelper;
        private readonly ISafetyExchangeController _safetyExchangeController;
        private readonly IDataContainer _dataContainer;
        private readonly Profile _profile;

        public UploadSafetyExchange(ICommunicationHelper communicationHelper, Profile profile)
        {
            _communicationHelper = communicationHelper;
            // The exchange store and the data container come from the app-wide service provider
            // when the command is constructed.
            _safetyExchangeController = StartUp.ServiceProvider.GetService<ISafetyExchangeController>();
            _dataContainer = StartUp.ServiceProvider.GetService<IDataContainer>();
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();

                SafetyExchangeDtos safetyExchanges;
                safetyExchanges = await TransferMySafetyExchanges();
                if (safetyExchanges.SafetyExchanges.Count == 0)
                {
                    Success = true; //lets not send a blank arrow
                }
                else
                {
                    Success = await _communicationHelper.SaveSafetyExchanges(safetyExchanges, _profile);
                }

                // Also true for an empty batch, so ClearDown runs then as well.
                if (Success)
                {
                    await _safetyExchangeController.ClearDown();
                }

            }
            catch (Exception ex)
            {
                AddException(ex);
                AppCentreAnalytics.Error.Track(ex, null);
                // Makes a throw during the upload or during ClearDown count as a failure.
                Success = false;
            }
            finally
            {
                EndProcess();
            }

            return true;
        }
        /// <summary>
        /// For each exchange, fetches its behaviours and feature images by SafetyExchangeId,
        /// awaiting each call in turn, and hands them with the profile and data container to ToDto.
        /// With no exchanges stored, the list is empty rather than null.
        /// </summary>
        public async Task<SafetyExchangeDtos> TransferMySafetyExchanges()
        {
            var dtos = new SafetyExchangeDtos
            {
                SafetyExchanges = new List<SafetyExchangeDto>()
            };

            var safetyExchanges = await _safetyExchangeController.GetAll();

            foreach (var safetyExchange in safetyExchanges)
            {
                var behaviours = await _safetyExchangeController.GetSafetyExchangeBehavioursById(safetyExchange.SafetyExchangeId);
                var images = await _safetyExchangeController.GetAllFeatureImagesBySE(safetyExchange.SafetyExchangeId);

                dtos.SafetyExchanges.Add(safetyExchange.ToDto(images, behaviours, _profile, _dataContainer));
            }

            return dtos;
        }
    }
}
