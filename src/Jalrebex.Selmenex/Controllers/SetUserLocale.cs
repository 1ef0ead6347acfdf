/*
 * Runs ITestHelper.SetUserProperties for a given profile as a command, recording the outcome in
 * the inherited process-result fields. Execute starts the process, stores the helper's boolean in
 * Success, records any thrown exception and always stamps the end time in finally.
 */
using System;
using System.Threading.Tasks;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Portable.Shared.interfaces;

namespace Jalrebex.Selmenex.Controllers
{
    public class SetUserLocale : ProcessResult, ICommandAsync
    {
        private readonly ITestHelper _testHelper;
        private readonly Profile _profile;

        public SetUserLocale(ITestHelper testHelper, Profile profile)
        {
            _testHelper = testHelper;
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();

                Success = await _testHelper.SetUserProperties(_profile);
            }
            catch (Exception e)
            {
                Error.Track(e);
                AddException(e);
            }
            finally
            {
                EndProcess();
            }

            // Always true; the outcome is in Success and Exception.
            return true;
        }
    }
}
