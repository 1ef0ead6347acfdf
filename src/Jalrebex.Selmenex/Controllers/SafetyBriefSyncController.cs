/*
 * Extends the network and authentication chain with a safety brief upload. When the profile has an
 * email address, a third-party authorisation check runs before the upload.
 */
using Jalrebex.Selmenex.Resx;
using System;

namespace Jalrebex.Selmenex.Controllers
{
    public class SafetyBriefSyncController : ConnectionTestController
    {
        public SafetyBriefSyncController(ITestHelper testHelper, ICommunicationHelper communicationHelper) : base(testHelper)
        {
            // The base constructor has already added two steps, so itemCount is 2 and the new
            // steps take Index 2 and 3.
            int itemCount = Count;

            // _profile is ready here because the base constructor loads it before this body runs.
            if (!string.IsNullOrWhiteSpace(_profile.EmailAddress))
            {
                var connectionTest3 = new ConnectionTest(new UploadThirdPartyAuthorisationCheck(testHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtAuthorisedtoSubmit;

                Add(connectionTest3);

                var connectionTest4 = new ConnectionTest(new UploadSafetyBrief(communicationHelper, _profile) { Index = itemCount + 1, Name = "4", CanContinue = false });
                connectionTest4.Text = AppResources.TxtUploadingSafetyBriefs;

                Add(connectionTest4);

            }
            else
            {
                // Without an email address the upload becomes the third step, at Index 2.
                var connectionTest3 = new ConnectionTest(new UploadSafetyBrief(communicationHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtUploadingSafetyBriefs;
                Add(connectionTest3);
            }
        }
    }
}
