/*
 * Wraps the network check of ITestHelper as a command that records its outcome in the inherited
 * process-result fields. Execute marks the start, stores the check's boolean in Success, records
 * any exception, then stamps the end time.
 */
using System;
using System.Threading.Tasks;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Portable.Shared.interfaces;
using Xamarin.Essentials;

namespace Jalrebex.Selmenex.Controllers
{
    public class HasNetwork : ProcessResult, ICommandAsync
    {
        private readonly ITestHelper _testHelper;

        public HasNetwork(ITestHelper testHelper)
        {
            _testHelper = testHelper;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();

                Success = await _testHelper.HasNetwork();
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

            // Always true; callers read Success and Exception for the outcome.
            return true;
        }
    }
}
