/*
 * Extends the network and authentication chain with a safety exchange upload. When the profile
 * carries an email address, a third-party authorisation check is placed before the upload.
 */
using System;
using Jalrebex.Selmenex.Resx;

namespace Jalrebex.Selmenex.Controllers
{
    public class SafetyExchangeSyncController : ConnectionTestController
    {
        public SafetyExchangeSyncController(ITestHelper testHelper, ICommunicationHelper communicationHelper) : base(testHelper)
        {
            // The base constructor added two steps, so itemCount is 2 and new steps start at Index
            // 2.
            int itemCount = Count;

            // With an email address there are four steps and the upload sits at Index 3; otherwise
            // there are three and the upload sits at Index 2.
            if (!string.IsNullOrWhiteSpace(_profile.EmailAddress))
            {
                var connectionTest3 = new ConnectionTest(new UploadThirdPartyAuthorisationCheck(testHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtAuthorisedtoSubmit;
                Add(connectionTest3);

                var connectionTest4 = new ConnectionTest(new UploadSafetyExchange(communicationHelper, _profile) { Index = itemCount + 1, Name = "4", CanContinue = false });
                connectionTest4.Text = AppResources.TxtUploadingSafetyConversations;
                Add(connectionTest4);

            }
            else
            {
                var connectionTest3 = new ConnectionTest(new UploadSafetyExchange(communicationHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtUploadingSafetyConversations;
                Add(connectionTest3);
            }
        }
    }
}
