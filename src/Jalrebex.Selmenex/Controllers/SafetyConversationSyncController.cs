/*
 * Extends the network and authentication chain with a safety conversation upload. A third-party
 * authorisation check is added before the upload when the profile has a non-blank email address.
 */
using Jalrebex.Selmenex.Resx;
using System;

namespace Jalrebex.Selmenex.Controllers
{
    public class SafetyConversationSyncController : ConnectionTestController
    {
        public SafetyConversationSyncController(ITestHelper testHelper, ICommunicationHelper communicationHelper) : base(testHelper)
        {
            // Two steps already exist from the base constructor, so itemCount is 2.
            int itemCount = Count;

            // With an email address the chain is network, authentication, authorisation check,
            // upload, at indexes 0 to 3. Without one, the upload is third and takes Index 2.
            if (!string.IsNullOrWhiteSpace(_profile.EmailAddress))
            {
                var connectionTest3 = new ConnectionTest(new UploadThirdPartyAuthorisationCheck(testHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtAuthorisedtoSubmit;
                Add(connectionTest3);

                var connectionTest4 = new ConnectionTest(new UploadSafetyConversation(communicationHelper, _profile) { Index = itemCount + 1, Name = "4", CanContinue = false });
                connectionTest4.Text = AppResources.TxtUploadingSafetyConversations;
                Add(connectionTest4);

            }
            else
            {
                var connectionTest3 = new ConnectionTest(new UploadSafetyConversation(communicationHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtUploadingSafetyConversations;
                Add(connectionTest3);
            }
        }
    }
}
