/*
 * Start-up and navigation scenarios, covering the first start, dashboard tiles, side-menu entries
 * by company and language, profile validation, offline or failing sync, and sign-out. Then
 * prefixes a script with the shared sign-in steps, and Between cuts the transcript between two
 * commands. Steps lists the four sync stages. Their icon (tick.png, cross.png or icon_wait.png)
 * shows how far a sync got. Settings entries on the app run, such as SELMENEX_SERVER and
 * SELMENEX_OFFLINE, are set before a run to point the app at an unreachable server or take it
 * offline.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;
using static Selmenex.Tests.AppRun;

namespace Selmenex.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Kept in display order. Skip(1) in the offline test means every stage after the network
        /// check.
        /// </summary>
        static readonly string[] Steps = { "Checking the network connection", "Verifying credentials", "Updating user properties", "Loading..." };

        static string[] Then(params string[] commands)
        {
            return SignIn.Concat(commands).ToArray();
        }

        // What the screen printed from this command up to the next command named "until" (or the end).
        static string Between(string screen, string command, string until = null)
        {
            // Starts at the first "> command". If the command never appears, IndexOf gives -1 and
            // Substring throws.
            var at = screen.Substring(screen.IndexOf("> " + command));
            // Searching from index 2 skips this command's own line, so until may equal command.
            // For example, with "> a\nX\n> b\nY", Between(s, "a", "b") gives "> a\nX\n".
            var end = until == null ? -1 : at.IndexOf("> " + until, 2);
            return end < 0 ? at : at.Substring(0, end);
        }

        [Fact]
        public async System.Threading.Tasks.Task FirstStartShowsTheCarouselThenThePreProfileCheckAndASecondStartKeepsTheProfile()
        {
            // Created and disposed by hand so the test can read app.Home and app.Server. The
            // finally block stops the server even when an assertion fails.
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // Goes past the carousel, opens entry 2 (Third party) and backs out, then signs in
                // through entry 1 as alice.
                var first = app.Run("tap Continue", "tap 2", "back", "tap 1", "type User name alice", "tap Save", "answer OK", "wait 2000", "tap Close");
                // Cutting at the first "===" skips any output before the first screen, so the
                // carousel must be that first screen.
                Assert.StartsWith("=== SELMENEX (IntroCarouselView)", first.Substring(first.IndexOf("===")));
                Assert.Contains("=== SELMENEX (PreProfileCheck)", first);
                Assert.Contains("=== Third party (ThirdPartyRequest)", Between(first, "tap 2", "back"));
                Assert.Contains("=== Profile (Profile)", Between(first, "tap 1", "type"));
                Assert.True(File.Exists(Path.Combine(app.Home, "Documents", "SafetyExchange2.db")));
                Assert.All(Steps, s => Assert.Contains(s + " | (tick.png)", first));
                Assert.Contains("=== Dashboard (DashboardView)", first);
                var properties = await new HttpClient().GetStringAsync(app.Server.Urls.First() + "/admin/userproperties");
                // The server receives the local time zone id as DefaultLocale and en-GB as
                // DefaultLanguage.
                Assert.Contains("{\"DefaultLocale\":\"" + TimeZoneInfo.Local.Id + "\",\"DefaultLanguage\":\"en-GB\"}", properties);

                // The second run must go straight to the dashboard, with no carousel and no
                // pre-profile check.
                var second = app.Run("answer OK", "menu Close calls");
                Assert.DoesNotContain("IntroCarouselView", second);
                Assert.DoesNotContain("PreProfileCheck", second);
                Assert.Contains("=== Dashboard (DashboardView)", second);
                Assert.Contains("=== Close calls (CloseCallsListView)", second);
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public Task DashboardShowsEnvironmentAndVersionAndItsTilesOpenTheirLists()
        {
            return With(app =>
            {
                var tiles = new[] { "Life saving rules", "Close calls", "Best practices", "Safety conversations", "Safety briefs", "Starter briefs",
                    "Safety inspections", "Vehicle inspections", "Dust assessments", "Innovation ideas", "Settings" };
                // Lined up with tiles by index. Each tile is tapped, given 300 ms and followed by
                // "menu Dashboard", so Between(..., "menu") holds only the page that tile opened.
                var pages = new[] { "LifeSavingRulesListView", "CloseCallsListView", "BestPracticeListView", "SafetyExchangesListView", "SafetyBriefListView",
                    "StarterBriefListView", "SafetyInspectionListView", "VehicleInspectionListView", "DustAssessmentListView", "InnovationsListView", "(Settings)" };
                var screen = app.Run(Then(tiles.SelectMany(t => new[] { "tap " + t, "wait 300", "menu Dashboard" }).ToArray()));
                Assert.Contains("=== Dashboard (DashboardView)\n  SECURE\n", screen);
                // Matches a version shaped like "1.2(34)".
                Assert.Matches(@"App version: \d+\.\d+\(\d+\)", screen);
                for (var i = 0; i < tiles.Length; i++)
                {
                    Assert.Contains(pages[i], Between(screen, "tap " + tiles[i], "menu"));
                }
            });
        }

        /// <summary>
        /// Which side-menu entries exist depends on the company and language. Saving the profile
        /// rebuilds the menu.
        /// </summary>
        [Fact]
        public Task SideMenuFollowsCompanyAndLanguageAndIsRebuiltWhenTheProfileIsSaved()
        {
            return With(app =>
            {
                var probes = new[] { "Safety exchanges", "Safety briefs", "Starter briefs", "Safety conversations", "Safety inspections", "Vehicle inspections" };
                var common = new[] { "Close calls", "Life saving rules", "Dust assessments", "Best practices", "Innovation ideas", "Dashboard", "Settings" };
                Func<string, string, string[]> save = (company, language) => new[] { "tap Profile", "pick Company " + company, "pick Language " + language,
                    "tap Save", "wait 3000", "tap Close" };
                // Visits every probe and common entry after sign-in, saves Ireland with nl-NL and
                // probes again, opens Dashboard and Settings, then saves Ireland with ro-RO and
                // probes a last time.
                var screen = app.Run(Then(probes.Concat(common).Select(m => "menu " + m)
                    .Concat(save("Jalrebex Rail Ireland", "nl-NL")).Concat(probes.Select(m => "menu " + m)).Concat(new[] { "menu Dashboard", "menu Settings" })
                    .Concat(save("Jalrebex Rail Ireland", "ro-RO")).Concat(probes.Select(m => "menu " + m)).ToArray()));
                // Every save ends with "tap Close", and so does the sign-in. runs[1] is the first
                // visit, runs[2] follows the nl-NL save and runs[3] follows the ro-RO save.
                var runs = screen.Split("> tap Close");
                // Per run after sign-in: which of the probed entries the menu holds.
                var expected = new[] { "111011", "000100", "000101" };
                for (var r = 0; r < 3; r++)
                {
                    for (var i = 0; i < probes.Length; i++)
                    {
                        // An entry expected as '1' must not print "(no menu item …)", and one
                        // expected as '0' must.
                        Assert.True((expected[r][i] == '1') != runs[r + 1].Contains("(no menu item " + probes[i] + ")"), probes[i] + " in run " + r);
                    }
                }
                // From Close calls onward in the first run, every menu entry opened.
                Assert.DoesNotContain("(no menu item", Between(runs[1], "menu Close calls"));
                Assert.All(new[] { "CloseCallsListView", "LifeSavingRulesListView", "DustAssessmentListView", "BestPracticeListView", "InnovationsListView",
                    "SafetyExchangesListView", "SafetyBriefListView", "StarterBriefListView", "SafetyInspectionListView", "VehicleInspectionListView" }, p => Assert.Contains(p, runs[1]));
                Assert.Contains("=== Safety conversations (SafetyConversationsListView)", runs[2]);
                var dutchDashboard = Between(runs[2], "menu Dashboard", "menu Settings");
                // The "] " prefix matches a numbered dashboard item, so these two tiles are absent
                // under nl-NL.
                Assert.DoesNotContain("] Safety inspections", dutchDashboard);
                Assert.DoesNotContain("] Vehicle inspections", dutchDashboard);
            });
        }

        [Fact]
        public Task ProfileRefusesAnEmailOrNoUserNameAndTheSyncStopsAtAFailedSignIn()
        {
            return With(app =>
            {
                // Port 1 on loopback has no server, so the network check passes but signing in
                // fails.
                app.Settings["SELMENEX_SERVER"] = "127.0.0.1:1";
                var screen = app.Run("tap Continue", "tap 1", "type User name alice@x.com", "tap Save", "answer OK", "type User name alice", "tap Save", "wait 2000");
                // Save stays disabled until a user name is typed.
                Assert.Contains("Save (button, disabled)", Between(screen, "tap 1", "type"));
                var email = Between(screen, "tap Save", "answer");
                Assert.Contains("*** alert: System message - The user name is not valid.", email);
                // A user name shaped like an email is refused before any sync screen appears.
                Assert.DoesNotContain("UserSyncControl", email);
                var sync = After(screen, "wait 2000");
                Assert.Contains("Checking the network connection | (tick.png)", sync);
                Assert.Contains("Verifying credentials | (cross.png)", sync);
                // Stages after the failed one keep the waiting icon, so the sync stops at the
                // credentials step.
                Assert.Contains("Updating user properties | (icon_wait.png)", sync);
                Assert.Contains("Loading... | (icon_wait.png)", sync);
            });
        }

        [Fact]
        public Task OfflineSyncStopsAtTheNetworkStepAndKeepsTheProfileForTheNextSignIn()
        {
            return With(app =>
            {
                // With offline set, the sync fails at its first stage and leaves the other three
                // waiting.
                app.Settings["SELMENEX_OFFLINE"] = "1";
                var offline = app.Run("tap Continue", "tap 1", "type User name alice", "tap Save", "wait 2000");
                Assert.Contains("Checking the network connection | (cross.png)", offline);
                Assert.All(Steps.Skip(1), s => Assert.Contains(s + " | (icon_wait.png)", After(offline, "wait 2000")));

                app.Settings.Remove("SELMENEX_OFFLINE");
                // Back online, entry 1 still shows alice, and one Save runs all four stages to the
                // dashboard.
                var online = app.Run("answer OK", "tap 1", "tap Save", "wait 3000", "tap Close");
                Assert.DoesNotContain("IntroCarouselView", online);
                Assert.Contains("User name [entry] \"alice\"", Between(online, "tap 1", "tap Save"));
                Assert.All(Steps, s => Assert.Contains(s + " | (tick.png)", online));
                Assert.Contains("=== Dashboard (DashboardView)", After(online, "tap Close"));
            });
        }

        [Fact]
        public Task SignOutAfterTheConfirmClearsTheLocalDataAndReturnsToThePreProfileCheck()
        {
            return With(app =>
            {
                // Queues one close call, cancels the first sign-out with "answer No", confirms the
                // second, then signs in as frank.
                var screen = app.Run(Then("tap Close calls", "tap Add", "pick Division Signalling", "pick Project Resignalling East", "type Location Depot A",
                    "pick Site type Depot", "pick Status Open", "type Description Trip hazard", "type Resolution Moved cable", "tap Save",
                    "menu Settings", "tap Profile", "tap Sign out", "answer No", "tap Sign out", "answer Yes", "wait 1000", "tap 1", "type User name frank", "tap Save", "wait 3000", "tap Close", "tap Settings", "tap Profile", "menu Close calls"));
                Assert.Contains("You have 1 close calls to submit", Between(screen, "type Resolution", "menu Settings"));
                Assert.Contains("=== Profile (Profile)", Between(screen, "answer No", "tap Sign out"));
                Assert.Contains("=== SELMENEX (PreProfileCheck)", Between(screen, "answer Yes", "tap 1"));
                // After sign-out the profile opens with an empty user name.
                Assert.Contains("User name [entry] \"\"", Between(screen, "tap 1", "type"));
                Assert.Contains("=== Dashboard (DashboardView)", Step(screen, "tap Close", true));
                Assert.Contains("User name [entry] \"frank\"", After(screen, "tap Profile"));
                // The close call queued before sign-out was cleared with the local data.
                Assert.Contains("You have 0 close calls to submit", After(screen, "menu Close calls"));
            });
        }
    }
}
