/*
 * Checks whether the stored profile can authenticate, as one step of a command chain. The outcome
 * goes into Success, not into the returned bool.
 */
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Portable.Shared.interfaces;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Controllers
{
    public class CanAuthenticate : ProcessResult, ICommandAsync
    {
        private readonly ITestHelper _testHelper;
        private readonly Profile _profile;

        public CanAuthenticate(ITestHelper testHelper, Profile profile)
        {
            _testHelper = testHelper;
            _profile = profile;
        }

        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();
                var validate = await _testHelper.CanAuthenticateV2(_profile);

                // Success is set only when the response lists at least one product; otherwise it
                // is left as it was. A null Product throws, and the catch below records that
                // exception.
                if (validate.Product.Length > 0)
                {
                    Success = true;
                }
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
            
            return true;
        }
    }
}
