/*
 * Asks the communication helper to load the application document and keeps its answer in Success.
 * On failure it records and tracks the exception, sets Success to false and shows the user an
 * alert.
 */
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Dto;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Portable.Shared.interfaces;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Controllers
{
    public class OnLoadRequest : ProcessResult, ICommandAsync
    {
        private readonly ICommunicationHelper _communicationHelper;

        public OnLoadRequest(ICommunicationHelper communicationHelper)
        {
            _communicationHelper = communicationHelper;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();
                Success = await _communicationHelper.LoadApplicationDocument();
            }
            catch (Exception ex)
            {
                AddException(ex);
                AppCentreAnalytics.Error.Track(ex, null);
                Success = false;
                // The alert is awaited inside catch, so EndProcess in finally runs only after the
                // alert task completes.
                await App.UserDialogs.AlertAsync("Unable to update application data, please ensure you are connected to the internet and reload the app.");
            }
            finally
            {
                EndProcess();
            }

            // True whenever the method completes; the outcome is read from Success.
            return true;
        }
    }
}
