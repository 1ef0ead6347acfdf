/*
 * Extends the network and authentication chain with a starter brief upload. A third-party
 * authorisation check is inserted before the upload when the profile has an email address.
 */
using Jalrebex.Selmenex.Resx;
using System;

namespace Jalrebex.Selmenex.Controllers
{
    public class StarterBriefSyncController : ConnectionTestController
    {
        public StarterBriefSyncController(ITestHelper testHelper, ICommunicationHelper communicationHelper) : base(testHelper)
        {
            // itemCount is 2 here, because the base constructor has already added the network and
            // authentication steps.
            int itemCount = Count;

            // _profile was loaded by the base constructor. A blank or whitespace email address
            // skips the authorisation check, which moves the upload to Index 2.
            if (!string.IsNullOrWhiteSpace(_profile.EmailAddress))
            {
                var connectionTest3 = new ConnectionTest(new UploadThirdPartyAuthorisationCheck(testHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtAuthorisedtoSubmit;

                Add(connectionTest3);

                var connectionTest4 = new ConnectionTest(new UploadStarterBrief(communicationHelper, _profile) { Index = itemCount + 1, Name = "4", CanContinue = false });
                connectionTest4.Text = AppResources.TxtUploadingStarterBriefs;

                Add(connectionTest4);

            }
            else
            {
                var connectionTest3 = new ConnectionTest(new UploadStarterBrief(communicationHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtUploadingStarterBriefs;
                Add(connectionTest3);
            }
        }
    }
}
