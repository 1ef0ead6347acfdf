/*
 * Builds the close-call upload chain after the base class's checks, with the same structure as
 * BestPracticeSyncController and UploadCloseCall as the final step. If the base added two tests,
 * Count is 2. Then, with an email address, the authorisation check gets Index 2 and the upload
 * Index 3; without one, the upload alone gets Index 2.
 */
using Jalrebex.Selmenex.Resx;

namespace Jalrebex.Selmenex.Controllers
{
    /// <summary>
    /// Sync chain: network, credentials, then upload close calls.
    /// </summary>
    public class CloseCallSyncController : ConnectionTestController
    {
        public CloseCallSyncController(ITestHelper testHelper, ICommunicationHelper communicationHelper) : base(testHelper)
        {
            int itemCount = Count;

            // A profile with an email address is checked for third-party authorisation first.
            if (!string.IsNullOrWhiteSpace(_profile.EmailAddress))
            {
                var connectionTest3 = new ConnectionTest(new UploadThirdPartyAuthorisationCheck(testHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtAuthorisedtoSubmit;
                Add(connectionTest3);

                // Both new steps set CanContinue false and take their display text from
                // AppResources.
                var connectionTest4 = new ConnectionTest(new UploadCloseCall(communicationHelper, _profile) { Index = itemCount + 1, Name = "4", CanContinue = false });
                connectionTest4.Text = AppResources.TxtSubmitting;
                Add(connectionTest4);
            }
            else
            {
                var connectionTest3 = new ConnectionTest(new UploadCloseCall(communicationHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtSubmitting;
                Add(connectionTest3);
            }
        }
    }
}
