/*
 * Adds a third-party request submission as the third step, after the network and authentication
 * checks. itemCount is 2 at that point, so the step takes Index 2.
 */
using Jalrebex.Selmenex.Resx;
using System;

namespace Jalrebex.Selmenex.Controllers
{
    public class ThirdPartyRequestSyncController : ConnectionTestController
    {
        public ThirdPartyRequestSyncController(ITestHelper testHelper) : base(testHelper)
        {
            int itemCount = Count;
            
            var connectionTest3 = new ConnectionTest(new UploadThirdPartyRequest(testHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
            connectionTest3.Text = AppResources.TxtSubmitting;
            
            Add(connectionTest3);
        }
    }
}
