/*
 * Uploads the innovations stored on the device and clears them locally once the upload is
 * confirmed. Execute builds a DTO batch through TransferMyInnovations and skips the server call
 * when the batch is empty. ClearDown runs only when Success is true, so records from a failed
 * upload stay for a later run. An exception is recorded and tracked and sets Success to false, and
 * the method then returns true.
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
using Innovation = Jalrebex.Selmenex.Domain.Sqlite.Innovation;

namespace Jalrebex.Selmenex.Controllers
{
    public class UploadInnovation : ProcessResult, ICommandAsync
    {
        private readonly ICommunicationHelper _communicationHelper;
        private readonly IInnovationController _innovationController;
        private readonly IDataContainer _dataContainer;
        private readonly Profile _profile;

        public UploadInnovation(ICommunicationHelper communicationHelper, Profile profile)
        {
            _communicationHelper = communicationHelper;
            // The innovation store and the data container come from the app-wide service provider,
            // not from the caller.
            _innovationController = StartUp.ServiceProvider.GetService<IInnovationController>();
            _dataContainer = StartUp.ServiceProvider.GetService<IDataContainer>();
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();

                InnovationDtos innovations;
                innovations = await TransferMyInnovations();

                if (innovations.Innovations.Count == 0)
                {
                    Success = true; //lets not send a blank arrow
                }
                else
                {
                    Success = await _communicationHelper.SaveInnovations(innovations, _profile);
                }

                // Also reached after an empty batch, so ClearDown runs even when nothing was sent.
                if (Success)
                {
                    await _innovationController.ClearDown();
                }

            }
            catch (Exception ex)
            {
                AddException(ex);
                AppCentreAnalytics.Error.Track(ex, null);
                // Set to false so that a throw from either the upload or ClearDown is reported as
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
        /// Converts each stored innovation to a DTO using the profile and the data container. When
        /// nothing is stored, the list is empty rather than null.
        /// </summary>
        public async Task<InnovationDtos> TransferMyInnovations()
        {
            var dtos = new InnovationDtos
            {
                Innovations = new List<InnovationDto>()
            };

            var innovations = await _innovationController.GetAll();

            foreach (Innovation innovation in innovations)
            {
                dtos.Innovations.Add(innovation.ToDto(_profile, _dataContainer));
            }

            return dtos;
        }
    }
}
