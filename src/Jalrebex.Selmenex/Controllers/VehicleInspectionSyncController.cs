/*
 * Extends the network and authentication chain with a vehicle inspection upload. A third-party
 * authorisation check is placed before the upload when the profile has a non-blank email address.
 */
using Jalrebex.Selmenex.Resx;
using System;

namespace Jalrebex.Selmenex.Controllers
{
    public class VehicleInspectionSyncController : ConnectionTestController
    {
        public VehicleInspectionSyncController(ITestHelper testHelper, ICommunicationHelper communicationHelper) : base(testHelper)
        {
            // Two steps exist from the base constructor, so itemCount is 2 and new steps take
            // Index 2 onwards.
            int itemCount = Count;

            // With an email address the upload runs fourth, at Index 3. Without one it runs third,
            // at Index 2.
            if (!string.IsNullOrWhiteSpace(_profile.EmailAddress))
            {
                var connectionTest3 = new ConnectionTest(new UploadThirdPartyAuthorisationCheck(testHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtAuthorisedtoSubmit;
                Add(connectionTest3);

                var connectionTest4 = new ConnectionTest(new UploadVehicleInspection(communicationHelper, _profile) { Index = itemCount + 1, Name = "4", CanContinue = false });
                connectionTest4.Text = AppResources.TxtUploadingVehicleInspections;
                Add(connectionTest4);

            }
            else
            {
                var connectionTest3 = new ConnectionTest(new UploadVehicleInspection(communicationHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
                connectionTest3.Text = AppResources.TxtUploadingVehicleInspections;
                Add(connectionTest3);
            }
        }
    }
}
