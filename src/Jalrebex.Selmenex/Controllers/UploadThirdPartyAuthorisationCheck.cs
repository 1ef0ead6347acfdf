/*
 * Runs the third-party approval check for a profile as a command. Execute sets Success from
 * CheckThirdPartyAuthorisation, so a rejected, failed or errored check leaves it false; a thrown
 * exception is tracked and stored, and EndProcess always runs.
 */
using System;
using System.Threading.Tasks;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Portable.Shared.interfaces;

namespace Jalrebex.Selmenex.Controllers
{
    public class UploadThirdPartyAuthorisationCheck : ProcessResult, ICommandAsync
    {
        private readonly ITestHelper _testHelper;
        private readonly Profile _profile;

        public UploadThirdPartyAuthorisationCheck(ITestHelper testHelper, Profile profile)
        {
            _testHelper = testHelper;
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();
                Success = await _testHelper.CheckThirdPartyAuthorisation(_profile);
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

            // Always true; callers read Success for the approval result.
            return true;
        }
    }
}
