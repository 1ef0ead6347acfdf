/*
 * Builds the safety-inspection sync chain on top of the base network and credentials steps. With
 * an email address on the profile, an authorisation check runs before the upload; without one, the
 * upload directly follows credentials. Every added step sets CanContinue false, so a failure stops
 * the chain.
 */
using System;
using Jalrebex.Selmenex.Resx;

namespace Jalrebex.Selmenex.Controllers
{
    /// <summary>
    /// Sync chain: network, credentials, then upload safety inspections.
    /// </summary>
    public class SafetyInspectionSyncController : ConnectionTestController
    {
        public SafetyInspectionSyncController(ITestHelper testHelper, ICommunicationHelper communicationHelper) : base(testHelper)
        {
            // The base constructor leaves two steps, so itemCount is 2 and the added steps take
            // indexes 2 and 3, or 2 alone.
            int itemCount = Count;

            // With an email, the authorisation check is added before the upload.
            if (!string.IsNullOrWhiteSpace(_profile.EmailAddress))
            {
                var connectionTest3 = new ConnectionTest(new UploadThirdPartyAuthorisationCheck(testHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtAuthorisedtoSubmit;

                Add(connectionTest3);

                // The upload takes itemCount + 1 so that indexes stay contiguous after the
                // authorisation step.
                var connectionTest4 = new ConnectionTest(new UploadSafetyInspection(communicationHelper, _profile) { Index = itemCount + 1, Name = "4", CanContinue = false });
                connectionTest4.Text = AppResources.TxtUploadingSafetyInspections;

                Add(connectionTest4);
            }
            else
            {
                // Without an email, the upload takes index itemCount and Name "3".
                var connectionTest3 = new ConnectionTest(new UploadSafetyInspection(communicationHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtUploadingSafetyInspections;

                Add(connectionTest3);
            }
        }
    }
}
