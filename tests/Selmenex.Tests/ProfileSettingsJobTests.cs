using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using static Selmenex.Tests.AppRun;

namespace Selmenex.Tests
{
    public class ProfileSettingsJobTests
    {
        static readonly string[] AddCloseCall = { "tap Close calls", "tap Add", "pick Division Signalling", "pick Project Resignalling East", "type Location Depot A",
            "pick Site type Depot", "pick Status Open", "type Description Trip hazard", "type Resolution Moved cable", "tap Save" };

        static async Task<T> WithApp<T>(Func<AppRun, HttpClient, Task<T>> test)
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                using (var http = new HttpClient { BaseAddress = new Uri(app.Server.Urls.First()) })
                {
                    return await test(app, http);
                }
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        static string After(string screen, string command)
        {
            return screen.Substring(screen.LastIndexOf("> " + command));
        }

        [Fact]
        public async Task LifeSavingRulesListTheDocumentsRules()
        {
            var screen = await WithApp((app, http) => Task.FromResult(app.Run(SignIn.Concat(new[] { "tap Life saving rules", "tap More" }).ToArray())));
            Assert.Contains("=== Life saving rules (LifeSavingRulesListView)", screen);
            Assert.Contains("[7] Never work under the influence", screen);
            Assert.Contains("*** alert: More Context Action - Work with a valid permit more context action", screen);
        }

        [Fact]
        public async Task ContractorConfirmsTheServerTokenAndMaySubmitOnlyOnceApproved()
        {
            await WithApp(async (app, http) =>
            {
                var request = app.Run("tap Continue", "tap 2", "type First name Bob", "type Last name Smith", "type Company Acme", "type Contact number 0123",
                    "type Email address bob@acme.com", "tap Save", "answer Continue", "wait 3000", "answer OK", "tap Close");
                Assert.Contains("Submitting | (tick.png)", request);
                Assert.Contains("=== Confirmation (ThirdPartyConfirmation)", After(request, "tap Close"));
                var token = (string)JArray.Parse(await http.GetStringAsync("/admin/approvals"))[0]["Token"];
                (await http.PostAsync("/admin/approvals/bob@acme.com/reject", null)).EnsureSuccessStatusCode();

                var confirm = app.Run(new[] { "wait 2000", "answer OK", "type Token 000000", "tap Continue", "wait 300", "answer OK", "type Token " + token, "tap Continue", "wait 300", "answer OK" }
                    .Concat(AddCloseCall).Concat(new[] { "tap Submit", "answer Yes", "wait 3000", "tap Close" }).ToArray());
                Assert.Contains("The code is not correct.", confirm);
                Assert.Contains("=== Dashboard (DashboardView)", After(confirm, "answer OK"));
                Assert.Contains("Checking authorisation to submit | (cross.png)", confirm);
                Assert.Contains("You have 1 close calls to submit", After(confirm, "tap Close"));

                (await http.PostAsync("/admin/approvals/bob@acme.com/approve", null)).EnsureSuccessStatusCode();
                var submit = app.Run("wait 2000", "answer OK", "tap Close calls", "tap Submit", "answer Yes", "wait 3000", "tap Close");
                Assert.Contains("Checking authorisation to submit | (tick.png)", submit);
                Assert.Contains("You have 0 close calls to submit", After(submit, "tap Close"));
                Assert.Contains("\"Description\":\"Trip hazard\"", await http.GetStringAsync("/admin/reports/closecall"));
                return 0;
            });
        }

        [Fact]
        public async Task EmployeeChangesLanguageSignsOutAndTheNextSignInIsKept()
        {
            await WithApp(async (app, http) =>
            {
                var first = app.Run(SignIn.Concat(new[] { "tap Settings", "tap Profile", "pick Language fr-FR", "tap Save", "wait 3000", "tap Close",
                    "tap Sign out", "answer Yes", "tap 1", "type User name carol", "tap Save", "wait 3000", "tap Close" }).ToArray());
                Assert.Contains("=== SELMENEX (PreProfileCheck)", After(first, "answer Yes"));
                Assert.Contains("\"DefaultLanguage\":\"fr-FR\"", await http.GetStringAsync("/admin/userproperties"));

                var second = app.Run("wait 2000", "answer OK", "tap Settings", "tap Profile");
                Assert.DoesNotContain("CarouselView1", second);
                Assert.Contains("User name [entry] \"carol\"", second);
                Assert.Contains("Language [picker] \"fr-FR\"", second);
                return 0;
            });
        }

        [Fact]
        public async Task SettingsKeepDefaultsAndVehiclesAndResetClearsTheProjects()
        {
            var screen = await WithApp((app, http) =>
            {
                app.Run(SignIn.Concat(new[] { "tap Settings", "pick Division Signalling", "pick Project Resignalling East", "tap Vehicle", "tap Add vehicle",
                    "type 1 ab12 cde", "tap Save", "answer Ok" }).ToArray());
                return Task.FromResult(app.Run("wait 2000", "answer OK", "tap Settings", "tap Vehicle", "tap Delete", "tap Defaults", "tap Reset defaults", "tap Help", "back", "tap About"));
            });
            Assert.Contains("Project [picker] \"Resignalling East\"", After(screen, "tap Settings"));
            Assert.Contains("[toast] Vehicle AB12CDE Removed", screen);
            var reset = After(screen, "tap Reset defaults");
            Assert.DoesNotContain("Resignalling East", reset.Substring(0, reset.IndexOf("> tap Help")));
            Assert.Contains("=== Help (Help)", screen);
            Assert.Contains("=== About (About)", screen);
        }
    }
}
