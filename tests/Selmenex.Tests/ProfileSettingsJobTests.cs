/*
 * End-to-end scenarios for the profile, settings and reporting screens. Each test feeds text
 * commands (tap, pick, type, menu, answer, wait, toggle, back) to an app run and gets back one
 * printed transcript. In that transcript each command appears as a "> command" line, and the
 * screens, alerts and toasts it produced follow it. Tests that take both the app and an HttpClient
 * also read or change the server's admin endpoints between runs, such as approving a contractor or
 * reading stored reports. Later runs on the same app carry on from the state the earlier run left
 * behind.
 */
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
        /// <summary>
        /// Opens Close calls from the dashboard tile, fills every field of one close call and saves
        /// it. When the list was already opened through the side menu, the first step is skipped
        /// with Skip(1).
        /// </summary>
        static readonly string[] AddCloseCall = { "tap Close calls", "tap Add", "pick Division Signalling", "pick Project Resignalling East", "type Location Depot A",
            "pick Site type Depot", "pick Status Open", "type Description Trip hazard", "type Resolution Moved cable", "tap Save" };

        /// <summary>
        /// Reaching the list by the side menu and tapping a rule's name leaves the list in place
        /// with no alert. Reaching it by the dashboard tile and then tapping entry 4 raises a "More
        /// Context Action" alert for that rule.
        /// </summary>
        [Fact]
        public async Task LifeSavingRulesListTheDocumentsRules()
        {
            // Declared outside the callback so the transcript can still be asserted after With has
            // returned.
            var screen = "";
            await With(app => screen = app.Run(SignIn.Concat(new[] { "menu Life saving rules", "tap Stay clear of moving vehicles",
                "menu Dashboard", "tap Life saving rules", "tap 4" }).ToArray()));
            Assert.Contains("=== Life saving rules (LifeSavingRulesListView)", Step(screen, "menu Life saving rules"));
            Assert.Contains("[7] Never work under the influence", screen);
            // StartsWith checks that the tap printed the same list again straight after the
            // command line, so no other screen came between.
            Assert.StartsWith("> tap Stay clear of moving vehicles\n=== Life saving rules (LifeSavingRulesListView)", Step(screen, "tap Stay clear of moving vehicles"));
            Assert.DoesNotContain("alert", Step(screen, "tap Stay clear of moving vehicles"));
            Assert.Contains("=== Life saving rules (LifeSavingRulesListView)", Step(screen, "tap Life saving rules"));
            Assert.Contains("*** alert: More Context Action - Protect yourself from falls more context action", Step(screen, "tap 4"));
        }

        /// <summary>
        /// Confirming the token alone is not enough: submitting stays blocked until the server's
        /// approval status is "approve".
        /// </summary>
        [Fact]
        public async Task ContractorConfirmsTheServerTokenAndMaySubmitOnlyOnceApproved()
        {
            await With(async (app, http) =>
            {
                // Entry 2 after Continue starts the contractor request. "tap Close" ends on the
                // Confirmation screen once the submission shows a tick.
                var request = app.Run("tap Continue", "tap 2", "type First name Bob", "type Last name Smith", "type Company Acme", "type Contact number 0123",
                    "type Email address bob@acme.com", "tap Save", "answer Continue", "wait 3000", "answer OK", "tap Close");
                Assert.Contains("Submitting | (tick.png)", request);
                Assert.Contains("=== Confirmation (ThirdPartyConfirmation)", After(request, "tap Close"));
                // Reads the token the server issued for the first pending approval, then rejects
                // it, so the first submit attempt below must fail its check.
                var token = (string)JArray.Parse(await http.GetStringAsync("/admin/approvals"))[0]["Token"];
                (await http.PostAsync("/admin/approvals/bob@acme.com/reject", null)).EnsureSuccessStatusCode();

                // A wrong token (000000) is tried first, then the real one. A close call is then
                // added and submitted while the approval is still rejected.
                var confirm = app.Run(new[] { "wait 2000", "answer OK", "type Token 000000", "tap Continue", "wait 300", "answer OK", "type Token " + token, "tap Continue", "wait 300", "answer OK" }
                    .Concat(AddCloseCall).Concat(new[] { "tap Submit", "answer Yes", "wait 3000", "tap Close" }).ToArray());
                Assert.Contains("The code is not correct.", confirm);
                Assert.Contains("=== Dashboard (DashboardView)", After(confirm, "answer OK"));
                Assert.Contains("Checking authorisation to submit | (cross.png)", confirm);
                // The refused submit leaves the close call queued locally, so the count stays at
                // 1.
                Assert.Contains("You have 1 close calls to submit", After(confirm, "tap Close"));

                (await http.PostAsync("/admin/approvals/bob@acme.com/approve", null)).EnsureSuccessStatusCode();
                // After approval the same queued close call goes through: the check shows a tick,
                // the count falls to 0, and the server's close-call report contains its
                // description.
                var submit = app.Run("wait 2000", "answer OK", "tap Close calls", "tap Submit", "answer Yes", "wait 3000", "tap Close");
                Assert.Contains("Checking authorisation to submit | (tick.png)", submit);
                Assert.Contains("You have 0 close calls to submit", After(submit, "tap Close"));
                Assert.Contains("\"Description\":\"Trip hazard\"", await http.GetStringAsync("/admin/reports/closecall"));
            });
        }

        /// <summary>
        /// A language saved before signing out must have reached the server. Signing in again as
        /// another user keeps that user's name and the saved language.
        /// </summary>
        [Fact]
        public async Task EmployeeChangesLanguageSignsOutAndTheNextSignInIsKept()
        {
            await With(async (app, http) =>
            {
                // Sign out needs "answer Yes". After that the pre-profile check appears, and entry
                // 1 leads to a new sign-in as carol.
                var first = app.Run(SignIn.Concat(new[] { "tap Settings", "tap Profile", "pick Language fr-FR", "tap Save", "wait 3000", "tap Close", "tap Settings", "tap Profile",
                    "tap Sign out", "answer Yes", "tap 1", "type User name carol", "tap Save", "wait 3000", "tap Close" }).ToArray());
                Assert.Contains("=== SELMENEX (PreProfileCheck)", After(first, "answer Yes"));
                Assert.Contains("\"DefaultLanguage\":\"fr-FR\"", await http.GetStringAsync("/admin/userproperties"));

                // The second run must not show the intro carousel again. The profile shows the new
                // user name with the fr-FR language kept.
                var second = app.Run("wait 2000", "answer OK", "tap Settings", "tap Profile");
                Assert.DoesNotContain("IntroCarouselView", second);
                Assert.Contains("User name [entry] \"carol\"", second);
                Assert.Contains("Language [picker] \"fr-FR\"", second);
            });
        }

        /// <summary>
        /// A queued close call blocks both language and company changes. Once it is deleted, a
        /// company change syncs and empties the Division and Project defaults.
        /// </summary>
        [Fact]
        public async Task LanguageOrCompanyChangeIsRefusedWhileReportsWaitAndACompanyChangeClearsTheDefaults()
        {
            await With(async (app, http) =>
            {
                // Sets Signalling / Resignalling East as defaults and queues one close call. It
                // then tries fr-FR, and en-GB with a company change, each refused with an OK
                // alert. Finally it deletes the close call and saves the company change alone.
                var screen = app.Run(SignIn.Concat(new[] { "tap Settings", "pick Division Signalling", "pick Project Resignalling East", "menu Close calls" }).Concat(AddCloseCall.Skip(1))
                    .Concat(new[] { "menu Settings", "tap Profile", "pick Language fr-FR", "tap Save", "answer OK", "pick Language en-GB", "pick Company Jalrebex Rail Ireland",
                    "tap Save", "answer OK", "menu Close calls", "tap Delete", "answer Yes", "menu Settings", "tap Profile", "pick Company Jalrebex Rail Ireland", "tap Save",
                    "wait 3000", "tap Close", "menu Settings" }).ToArray());
                foreach (var change in new[] { "pick Language fr-FR", "pick Language en-GB" })
                {
                    // The first Save after each language pick must show the not-synced alert.
                    Assert.Contains("*** alert: System message - You have items that have not been synced.", Step(After(screen, change), "tap Save"));
                }
                // The refused fr-FR change never reaches the server's user properties.
                Assert.DoesNotContain("fr-FR", await http.GetStringAsync("/admin/userproperties"));
                Assert.Contains("Updating user properties | (tick.png)", After(screen, "pick Company"));
                // After the company change both defaults are blank, and the Division choices are
                // now "Civils".
                Assert.Contains("Division [picker] \"\" choices: Civils\n  [3] Project [picker] \"\"", After(screen, "tap Close"));
            });
        }

        /// <summary>
        /// Defaults from Settings prefill new forms, a saved vehicle appears in the inspection
        /// picker, and "Reset defaults" empties the stored project.
        /// </summary>
        [Fact]
        public async Task SettingsKeepDefaultsAndVehiclesAndResetClearsTheProjects()
        {
            var screen = "";
            await With(app =>
            {
                // Saving an empty vehicle first must raise the mandatory-fields alert. Then a
                // registration is typed and entry 2 is toggled before saving.
                var first = app.Run(SignIn.Concat(new[] { "tap Settings", "pick Division Signalling", "pick Project Resignalling East", "tap Vehicle", "tap Add vehicle",
                    "tap Save", "answer Ok", "type 1 ab12 cde", "toggle 2", "tap Save", "answer Ok" }).ToArray());
                Assert.Contains("*** alert:  - Please fill in all mandatory fields.", Step(After(first, "tap Add vehicle"), "tap Save"));
                // Opens a new close call and a new vehicle inspection to see the defaults. It then
                // deletes the vehicle, resets the defaults and visits Profile, Help and About.
                screen = app.Run("wait 2000", "answer OK", "tap Close calls", "tap Add", "menu Vehicle inspections", "tap Add", "pick Vehicle AB12CDE",
                    "menu Settings", "tap Vehicle", "tap Delete", "tap Defaults", "tap Reset defaults", "tap Profile", "back", "tap Help", "back", "tap About");
            });
            var closeCall = Step(screen, "tap Add");
            Assert.Contains("=== Details (CloseCallDetail)", closeCall);
            Assert.Contains("Division [picker] \"Signalling\"", closeCall);
            Assert.Contains("Project [picker] \"Resignalling East\"", closeCall);
            Assert.Contains("Project [picker] \"Resignalling East\"", Step(After(screen, "menu Vehicle inspections"), "tap Add"));
            // The registration typed as "ab12 cde" is listed as "AB12CDE", next to the "Other"
            // choice.
            Assert.Contains("Vehicle [picker] \"AB12CDE\" choices: AB12CDE | Other\n  Personal vehicle\n  Yes", Step(screen, "pick Vehicle AB12CDE"));
            Assert.Contains("Project [picker] \"Resignalling East\"", Step(screen, "menu Settings"));
            Assert.Contains("[toast] Vehicle AB12CDE Removed", screen);
            var reset = After(screen, "tap Reset defaults");
            // Only the part between the reset and "tap Help" is searched, so output printed after
            // the reset does not count.
            Assert.DoesNotContain("Resignalling East", reset.Substring(0, reset.IndexOf("> tap Help")));
            Assert.Contains("=== Profile (Profile)", Step(screen, "tap Profile"));
            Assert.Contains("=== Help (Help)", screen);
            Assert.Contains("=== About (About)", screen);
        }
    }
}
