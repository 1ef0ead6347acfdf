/*
 * After the network and authentication checks, adds a SetUserLocale step and then an
 * ApplicationDocumentRetrieve step, at Index 2 and 3.
 */
using Jalrebex.Selmenex.Resx;
using System;

namespace Jalrebex.Selmenex.Controllers
{
    public class UserSyncController : ConnectionTestController
    {
        public UserSyncController(ITestHelper testHelper) : base(testHelper)
        {
            // The base constructor has already added two steps, so itemCount is 2.
            int itemCount = Count;

            var connectionTestLocale3 = new ConnectionTest(new SetUserLocale(testHelper, _profile) { Index = itemCount, Name = "3", CanContinue = false });
            connectionTestLocale3.Text = AppResources.TxtUpdatingProperties;

            Add(connectionTestLocale3);

            //On loading the lists updated
            var connectionTest4 = new ConnectionTest(new ApplicationDocumentRetrieve(testHelper, _profile) { Index = itemCount + 1, Name = "4", CanContinue = false });
            connectionTest4.Text = AppResources.TxtLoading;

            Add(connectionTest4);
        }
    }
}
