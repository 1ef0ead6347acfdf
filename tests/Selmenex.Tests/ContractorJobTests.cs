/*
 * Drives the app end to end through a contractor's registration. Each test feeds scripted UI
 * commands to an app run that has a test HTTP client beside it, then checks the recorded screen
 * text and the server's admin endpoints. Request is a shared prefix that fills the name, company
 * and contact fields, and each test appends its own steps. The first test covers the offline
 * refusal, the field checks and the chosen language. The second chains server approval, an
 * anonymous close-call upload and account removal, then opens the app's SQLite files directly to
 * check the device was cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;
using static Selmenex.Tests.AppRun;

namespace Selmenex.Tests
{
    public class ContractorJobTests
    {
        /// <summary>
        /// The shared start of every registration script leaves the email field empty, so each test
        /// can supply a valid or invalid address of its own.
        /// </summary>
        static readonly string[] Request = { "tap Continue", "tap 2", "type First name Bob", "type Last name Smith", "type Company Acme", "type Contact number 0123" };

        [Fact]
        public async Task RequestRefusesBadFormsGoesBackToTheFormWhenUnsentAndSendsTheLanguage()
        {
            await With(async (app, http) =>
            {
                // With this setting the network check shows the cross icon. The assertions then
                // expect the form to come back with the typed email kept, and the start screen
                // after Cancel.
                app.Settings["SELMENEX_OFFLINE"] = "1";
                var unsent = app.Run(Request.Concat(new[] { "type Email address ann@acme.com", "tap Save", "answer Continue", "wait 3000", "answer OK", "tap Close", "tap Cancel", "wait 500" }).ToArray());
                Assert.Contains("Checking the network connection | (cross.png)", unsent);
                Assert.Contains("Email address [entry] \"ann@acme.com\"", After(unsent, "tap Close"));
                Assert.Contains("=== SELMENEX (PreProfileCheck)", Last(unsent));
                // The flag must come off before the next Run; otherwise the second script would
                // take the same offline path and never reach the server.
                app.Settings.Remove("SELMENEX_OFFLINE");

                // Saves in turn with no email, with a malformed address, then with a valid one and
                // a German language pick. Answering Cancel on the first prompt must return to the
                // third-party form before the retry goes through.
                var screen = app.Run(Request.Concat(new[] { "tap Save", "answer OK", "type Email address bob@@acme", "tap Save", "answer OK",
                    "type Email address bob@tracks.example", "pick Language de-DE", "tap Save", "answer Cancel", "tap Save", "answer Continue", "answer Continue",
                    "wait 3000", "answer OK", "tap Close" }).ToArray());
                Assert.Contains("Please fill in all mandatory fields.", screen);
                Assert.Contains("The email address is not valid.", screen);
                Assert.Contains("=== Third party (ThirdPartyRequest)", After(screen, "answer Cancel"));
                // The warning on the retried Save is answered with Continue twice before the
                // submission goes ahead.
                Assert.Contains("Jalrebex employees do not need to register.", After(screen, "tap Save"));
                Assert.Contains("Submitting | (tick.png)", screen);
                Assert.Contains("=== Confirmation (ThirdPartyConfirmation)", Step(screen, "tap Close"));
                // Assert.Single fails if the offline attempt had also queued a request, so exactly
                // one approval must reach the server.
                var approval = Assert.Single(JArray.Parse(await http.GetStringAsync("/admin/approvals")));
                Assert.Equal("bob@tracks.example|de-DE|pending", approval["Email"] + "|" + approval["Language"] + "|" + approval["Status"]);
                // The anchors make the whole token match: exactly six digits and nothing else.
                Assert.Matches("^[0-9]{6}$", (string)approval["Token"]);
            });
        }

        [Fact]
        public async Task ApprovedContractorUploadsAnonymouslyAndRemovingTheAccountClearsTheDevice()
        {
            await With(async (app, http) =>
            {
                // The request, its approval on the server and the token all in one run.
                IEnumerable<string> Confirm()
                {
                    JArray approvals = null;
                    // Confirm is an iterator, so this polling runs only when the script is
                    // enumerated up to this point, not when it is built. SpinUntil retries for up
                    // to 60 seconds, and the assert fails if no approval appears.
                    Assert.True(SpinWait.SpinUntil(() => (approvals = JArray.Parse(http.GetStringAsync("/admin/approvals").Result)).Count > 0, 60000));
                    // The request is approved on the server before its token is typed, so the
                    // token step can succeed.
                    http.PostAsync("/admin/approvals/bob@acme.com/approve", null).Result.EnsureSuccessStatusCode();
                    // The token read from the first pending approval is fed back to the app as a
                    // typed command.
                    yield return "type Token " + approvals[0]["Token"];
                }

                // These close-call entries are used twice. The first copy is submitted; the second
                // is only saved, and account removal must clear it.
                string[] add = { "tap Add", "pick Division Signalling", "pick Project Resignalling East", "type Location Depot A", "pick Site type Depot",
                    "pick Status Open", "type Description Trip hazard", "type Resolution Moved cable", "tap Save" };
                var screen = app.Run(Request.Concat(new[] { "type Email address bob@acme.com", "tap Save", "answer Continue", "wait 3000", "answer OK", "tap Close" })
                    .Concat(Confirm()).Concat(new[] { "tap Continue", "wait 300", "answer OK", "wait 500", "answer OK", "menu Close calls" })
                    .Concat(add).Concat(new[] { "tap Submit", "answer Yes", "wait 3000", "tap Close" }).Concat(add)
                    .Concat(new[] { "menu Settings", "tap Profile", "tap Remove account", "answer Yes", "wait 1000" }));
                Assert.Contains("=== Confirmation (ThirdPartyConfirmation)", Step(screen, "tap Close"));
                // A new form defaults its date to today, so the expected text is built from the
                // test machine's clock.
                Assert.Contains($"date: {DateTime.Now:yyyy-MM-dd}", Step(screen, "tap Add"));
                Assert.Contains("Division [picker] \"\" choices: Track Renewals | Signalling | Electrification", Step(screen, "tap Add"));
                Assert.Contains("=== Close calls (CloseCallsListView)", After(screen, "menu Close calls"));
                Assert.Contains("Checking authorisation to submit | (tick.png)", screen);
                // Only the first close call was submitted, giving one batch with one record; its
                // environment reads anon.
                var batch = Assert.Single(JArray.Parse(await http.GetStringAsync("/admin/reports/closecall")));
                Assert.Equal("anon", (string)batch["Environment"]);
                Assert.Equal("Trip hazard", (string)Assert.Single(batch["Records"])["Description"]);
                var profile = After(screen, "tap Profile");
                // The profile shows en-GB because this run picked no language.
                Assert.Contains("Bob Smith\n  Acme\n  bob@acme.com\n  0123\n  en-GB", profile);
                Assert.Contains("=== SELMENEX (PreProfileCheck)", After(screen, "answer Yes"));

                // Reads the app's databases straight from its Documents folder. Both counts must
                // be zero: the saved close call is gone and no Token key is left in Config.
                var documents = Path.Combine(app.Home, "Documents");
                using (var calls = new SQLiteConnection(Path.Combine(documents, "CloseCalls4.db")))
                using (var config = new SQLiteConnection(Path.Combine(documents, "Config.db")))
                {
                    Assert.Equal(0, calls.ExecuteScalar<int>("select count(*) from CloseCall"));
                    Assert.Equal(0, config.ExecuteScalar<int>("select count(*) from Config where Key = 'Token'"));
                }
            });
        }
    }
}
