/*
 * Submits a profile for third-party verification as a command. Execute stores the result of
 * VerifyThirdParty in Success, which is true only when the server accepted the request; exceptions
 * are tracked and kept in Exception, and EndProcess runs in finally.
 */
using System;
using System.Threading.Tasks;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Portable.Shared.interfaces;

namespace Jalrebex.Selmenex.Controllers
{
    public class UploadThirdPartyRequest : ProcessResult, ICommandAsync
    {
        private readonly ITestHelper _testHelper;
        private readonly Profile _profile;

        public UploadThirdPartyRequest(ITestHelper testHelper, Profile profile)
        {
            _testHelper = testHelper;
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();
                Success = await _testHelper.VerifyThirdParty(_profile);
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

            // Always true regardless of outcome.
            return true;
        }
    }
}
