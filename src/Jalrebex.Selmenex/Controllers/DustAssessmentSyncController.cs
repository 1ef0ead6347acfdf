/*
 * Builds the ordered step list for uploading dust assessments, appending it after the steps the
 * ConnectionTestController base already holds.
 */
using Jalrebex.Selmenex.Core.Authentication.Controllers;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Resx;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.Controllers
{
    public class DustAssessmentSyncController : ConnectionTestController
    {
        public DustAssessmentSyncController(ITestHelper testHelper, ICommunicationHelper communicationHelper) : base(testHelper)
        {
            // Numbering continues from the base count. With a non-blank email, the authorisation
            // check takes that index and name "3" and the upload moves to index + 1 and name "4".
            // Otherwise the upload alone takes the index and name "3".
            var index = Count;
            if(!string.IsNullOrWhiteSpace(_profile.EmailAddress))
            {
                Add(new ConnectionTest(new UploadThirdPartyAuthorisationCheck(testHelper, _profile) { Index = index, Name = "3", CanContinue = false }) { Text = AppResources.TxtAuthorisedtoSubmit });
                Add(new ConnectionTest(new UploadDustAssessment(communicationHelper, _profile) { Index = index + 1, Name = "4", CanContinue = false }) { Text = AppResources.TxtUploadingDustAssessments });
                return;
            }            
            Add(new ConnectionTest(new UploadDustAssessment(communicationHelper, _profile) { Index = index, Name = "3", CanContinue = false }) { Text = AppResources.TxtUploadingDustAssessments });
        }

    }
}
