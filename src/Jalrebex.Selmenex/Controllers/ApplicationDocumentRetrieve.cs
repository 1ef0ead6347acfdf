/*
 * Runs an update check as one step of a command chain. Execute marks the process started, asks the
 * shared IUpdateOnLoad service whether updates are available, and stores that answer in Success.
 * Any exception is tracked and recorded, and the process is then marked ended.
 */
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Portable.Shared.interfaces;
using Microsoft.AppCenter.Analytics;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.Controllers
{
    public class ApplicationDocumentRetrieve : ProcessResult, ICommandAsync
    {
        private readonly ITestHelper _testHelper;
        private readonly Profile _profile;

        public ApplicationDocumentRetrieve(ITestHelper testHelper, Profile profile)
        {
            _testHelper = testHelper;
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();
                
                // GlobalInstance makes DependencyService return one shared instance rather than
                // building a new one for each call.
                var updateOnLoad = DependencyService.Get<IUpdateOnLoad>(DependencyFetchTarget.GlobalInstance);
                Success = await updateOnLoad.CheckforUpdates();
            }
            catch (Exception ex)
            {
                AppCentreAnalytics.Error.Track(ex, null);
                AddException(ex);
            }
            finally
            {
                EndProcess();
            }

            // Returns true whenever the method completes, so callers read the outcome from
            // Success.
            return true;
        }
    }
}
