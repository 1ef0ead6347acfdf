/*
 * Integration tests that call the app's own communication, third-party and close-call upload code
 * through the StartUp service provider. They run against a SelmenexServer hosted in the same
 * process, with no UI involved. Before each test, InitializeAsync builds a fresh device under a
 * temporary HOME holding copies of the bundled databases. It then starts the server on a free
 * loopback port, points SELMENEX_SERVER at it, sets http and en-GB, and calls StartUp.Configure.
 * DisposeAsync undoes all of this. Results are checked through the server's /admin endpoints.
 * Sharing the "StartUp" collection keeps xUnit from running these tests in parallel with others
 * that change the same process-wide environment and static provider.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Jalrebex.Portable.Shared.Structures;
using Jalrebex.Selmenex;
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xunit;
using Profile = Jalrebex.Selmenex.Domain.Structures.Profile;

namespace Selmenex.Tests
{
    /// <summary>
    /// The app's own CommunicationHelper, TestHelper and upload against SelmenexServer in-process; each test on a fresh device (HOME).
    /// </summary>
    [Collection("StartUp")]
    public class ServerTests : IAsyncLifetime
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own directory.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), "selmenex-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so DisposeAsync can put the previous value back.
        /// </summary>
        private readonly string _oldHome = Environment.GetEnvironmentVariable("HOME");
        private readonly HttpClient _http = new HttpClient();
        private WebApplication _server;

        private static IServiceProvider Provider => StartUp.ServiceProvider;

        public async Task InitializeAsync()
        {
            var documents = Directory.CreateDirectory(Path.Combine(_home, "Documents")).FullName;
            // Every *.db file shipped in the output's Assets folder is copied, so each test starts
            // from the same database contents.
            foreach (var db in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Assets"), "*.db"))
            {
                File.Copy(db, Path.Combine(documents, Path.GetFileName(db)));
            }

            Environment.SetEnvironmentVariable("HOME", _home);
            // Port 0 lets the operating system choose a free port. The real address is read from
            // Urls only after StartAsync. The server's store lives under HOME, so it is deleted
            // with it.
            _server = SelmenexServer.Server.Build(new[] { "--urls", "http://127.0.0.1:0" }, Path.Combine(_home, "store"));
            await _server.StartAsync();
            _http.BaseAddress = new Uri(_server.Urls.First());
            Environment.SetEnvironmentVariable("SELMENEX_SERVER", _http.BaseAddress.Authority);
            App.CurrentApplicationConfiguration = new ApplicationConfigurationSetting { Protocol = "http" };
            LocalizationResourceManager.Current.CurrentCulture = new CultureInfo("en-GB");
            // Runs last, once HOME, the server address, the protocol and the culture are all in
            // place.
            StartUp.Configure();
        }

        public async Task DisposeAsync()
        {
            await _server.StopAsync();
            Environment.SetEnvironmentVariable("HOME", _oldHome);
            // Setting the variable to null removes it for the rest of the process.
            Environment.SetEnvironmentVariable("SELMENEX_SERVER", null);
            // Recursive delete removes the copied databases and the server store together.
            Directory.Delete(_home, true);
        }

        /// <summary>
        /// The division and project lists are read from the downloaded application document,
        /// filtered by the DefaultCompany stored in config before GetDivisions runs.
        /// </summary>
        [Fact]
        public async Task DocumentLoadsAndTheDivisionsComeFromIt()
        {
            await Provider.GetService<ICommunicationHelper>().LoadApplicationDocument();
            await Provider.GetService<IConfigController>().Add(DbConstants.ConfigDb.DefaultCompany, "Jalrebex Rail UK");
            var model = new ProjectBaseViewModel();

            await model.GetDivisions();

            Assert.NotEmpty(Provider.GetService<IDataContainer>().ApplicationDocument.AppSettings);
            Assert.Equal(new[] { "Track Renewals", "Signalling", "Electrification" }, model.Divisions.Select(p => p.Description));
            Assert.Equal(new[] { "Northern Line Upgrade", "Midland Main Line" }, model.Divisions[0].Projects.Select(p => p.Description));
        }

        /// <summary>
        /// With an access token stored, one queued close call is uploaded as a batch under user
        /// "bob". Its division name "Track Renewals" is sent as identity 1, its status as the Open
        /// resolution state, and the local record is then removed.
        /// </summary>
        [Fact]
        public async Task CloseCallBatchIsStoredAndTheLocalRecordsCleared()
        {
            await SecureStorage.SetAsync("AccessToken", "token-1");
            var closeCalls = await AddCloseCall();
            var upload = new UploadCloseCall(Provider.GetService<ICommunicationHelper>(), new Profile { UserName = "bob" });

            await upload.Execute();

            Assert.True(upload.Success);
            Assert.Empty(await closeCalls.GetAll());
            var batch = (JObject)Assert.Single(await Get("/admin/reports/closecall"));
            Assert.Equal("bob", (string)batch["User"]);
            Assert.Equal("Trip hazard", (string)batch["Records"][0]["Description"]);
            Assert.Equal(1, (int)batch["Records"][0]["Division"]["Identity"]);
            Assert.Equal("Open", (string)batch["Records"][0]["ResolutionState"]["Description"]);
        }

        /// <summary>
        /// No access token is stored in this test, so the upload is refused. The record stays local
        /// and the server stores no report.
        /// </summary>
        [Fact]
        public async Task CloseCallsStayWhenTheUploadIsRefused()
        {
            var closeCalls = await AddCloseCall();
            var upload = new UploadCloseCall(Provider.GetService<ICommunicationHelper>(), new Profile { UserName = "bob" });

            await upload.Execute();

            Assert.False(upload.Success);
            Assert.Single(await closeCalls.GetAll());
            Assert.Empty(await Get("/admin/reports/closecall"));
        }

        /// <summary>
        /// Verifying a contractor creates one pending approval whose token is also saved in local
        /// config. The authorisation check accepts that email, refuses an unknown one, and refuses
        /// the same email once the approval is rejected.
        /// </summary>
        [Fact]
        public async Task ThirdPartyGetsATokenAndAnUnknownEmailIsRefused()
        {
            var helper = Provider.GetService<ITestHelper>();
            var ann = new Profile { FirstName = "Ann", LastName = "Lee", Company = "Acme", EmailAddress = "ann@example.com" };

            Assert.True(await helper.VerifyThirdParty(ann));

            var approval = Assert.Single(await Get("/admin/approvals"));
            Assert.Equal("pending", (string)approval["Status"]);
            Assert.Equal((string)approval["Token"], await Provider.GetService<IConfigController>().GetValue(DbConstants.ConfigDb.Token));
            Assert.True(await helper.CheckThirdPartyAuthorisation(ann));
            Assert.False(await helper.CheckThirdPartyAuthorisation(new Profile { EmailAddress = "nobody@example.com" }));
            (await _http.PostAsync("/admin/approvals/ann@example.com/reject", null)).EnsureSuccessStatusCode();
            Assert.False(await helper.CheckThirdPartyAuthorisation(ann));
        }

        /// <summary>
        /// Loads the application document, then stores one close call with fixed values. The
        /// controller is returned so callers can count what remains after an upload.
        /// </summary>
        private async Task<ICloseCallController> AddCloseCall()
        {
            await Provider.GetService<ICommunicationHelper>().LoadApplicationDocument();
            var closeCalls = Provider.GetService<ICloseCallController>();
            await closeCalls.Add(new CloseCall
            {
                Description = "Trip hazard", EventDate = "2026-01-05", EventTime = "09:05:00.5", Status = "Open",
                Division = "Track Renewals", Project = "Northern Line Upgrade", SiteType = "Trackside", UniqueId = Guid.NewGuid().ToString()
            });
            return closeCalls;
        }

        private async Task<JArray> Get(string path)
        {
            // GetStringAsync throws on a non-success status, and the body must be a JSON array.
            return JArray.Parse(await _http.GetStringAsync(path));
        }
    }
}
