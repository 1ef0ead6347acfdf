/*
 * Builds the ordered step list for uploading innovations, appending it after the steps the
 * ConnectionTestController base already holds.
 */
using Jalrebex.Selmenex.Core.Authentication.Controllers;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Resx;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.Controllers
{
    public class InnovationSyncController : ConnectionTestController
    {
        public InnovationSyncController(ITestHelper testHelper, ICommunicationHelper communicationHelper) : base(testHelper)
        {
            // Numbering continues from the base count. With a non-blank email, the authorisation
            // check takes that index and name "3", and the upload takes index + 1 and name "4".
            // Otherwise the upload alone takes the index and name "3".
            var index = Count;
            if(!string.IsNullOrWhiteSpace(_profile.EmailAddress))
            {
                Add(new ConnectionTest(new UploadThirdPartyAuthorisationCheck(testHelper, _profile) { Index = index, Name = "3", CanContinue = false }) { Text = AppResources.TxtAuthorisedtoSubmit });
                Add(new ConnectionTest(new UploadInnovation(communicationHelper, _profile) { Index = index + 1, Name = "4", CanContinue = false }) { Text = AppResources.TxtUploadingInnovations });
                return;
            }
            Add(new ConnectionTest(new UploadInnovation(communicationHelper, _profile) { Index = index, Name = "3", CanContinue = false }) { Text = AppResources.TxtUploadingInnovations });
        }

    }
}
