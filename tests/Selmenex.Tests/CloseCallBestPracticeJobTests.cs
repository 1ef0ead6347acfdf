/*
 * End-to-end tests for close calls and best practices, run through AppRun's scripted UI commands
 * against a local server. AddAndSubmit covers the full path: sign in, fill the form, pick rules,
 * add a camera image, save and submit. It returns the final screen together with the server's
 * stored JSON for that kind. The form tests run one long script and use waits of distinct lengths
 * as markers, so Step can pick out the screen after a given moment. They also change device
 * settings such as culture, offline mode and a gallery photo, to reach validation and failure
 * paths.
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
    public class CloseCallBestPracticeJobTests
    {
        // Signs in, runs the feature's commands, then opens Images (which saves), comes back, saves and submits;
        // returns the screen after the sync page closes and what the server stored for that kind.
        static async Task<Tuple<string, string>> AddAndSubmit(string feature, string kind, params string[] fill)
        {
            var app = new AppRun();
            await app.InitializeAsync();
            // The fixed location is set before the script runs, so the GPS tap in the close call
            // fill records these coordinates.
            app.Settings["SELMENEX_LOCATION"] = "51.5,-0.1";
            try
            {
                var steps = SignIn.Concat(new[] { "tap " + feature, "tap Add" }).Concat(fill)
                    .Concat(new[] { "tap Please select", "toggle 1", "toggle 3", "tap OK", "tap Images", "wait 500", "tap Camera", "wait 500", "tap 2", "wait 500",
                        "back", "wait 500", "tap Save", "wait 500", "tap Submit", "answer Yes", "wait 3000", "tap Close", "wait 500" });
                // Opening Images saves the form first, so the later Save and Submit act on one
                // record and the server gets it once.
                var screen = app.Run(steps.ToArray());
                using (var http = new HttpClient())
                {
                    var stored = await http.GetStringAsync(app.Server.Urls.First() + "/admin/reports/" + kind);
                    // Only the screen after the last Close is kept, where the emptied list count
                    // appears.
                    return Tuple.Create(screen.Substring(screen.LastIndexOf("> tap Close")), stored);
                }
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task CloseCallWithRulesAndImageIsSubmittedOnceAndTheListEmpties()
        {
            var result = await AddAndSubmit("Close calls", "closecall", "pick Division Signalling", "pick Project Resignalling East", "type Location Depot A",
                "pick Site type Depot", "pick Status Open", "type Description Trip hazard", "type Resolution Moved cable", "tap GPS", "wait 500");
            Assert.Contains("You have 0 close calls to submit", result.Item1);
            // The Resolution text is stored as Details, next to the description and location.
            Assert.Contains("\"Description\":\"Trip hazard\",\"Details\":\"Moved cable\",\"Location\":\"Depot A\"", result.Item2);
            // The picked site type and status are stored as identity and description pairs, with
            // Depot as identity 2 and Open as identity 1.
            Assert.Contains("\"SiteType\":{\"Identity\":2,\"Description\":\"Depot\"}", result.Item2);
            Assert.Contains("\"ResolutionState\":{\"Identity\":1,\"Description\":\"Open\"}", result.Item2);
            // Longitude comes before latitude in the stored JSON, and the fragment depends on that
            // order.
            Assert.Contains("\"Longitude\":-0.1,\"Latitude\":51.5", result.Item2);
            Assert.Contains("\"LsrItemConfigIds\":[1,3]", result.Item2);
            Assert.Contains("\"Images\":[{", result.Item2);
        }

        [Fact]
        public async Task BestPracticeWithRulesAndImageIsSubmittedOnceAndTheListEmpties()
        {
            var result = await AddAndSubmit("Best practices", "bestpractice", "pick Division Track Renewals", "pick Project Midland Main Line",
                "pick Site type Station", "type Location Platform 3", "type Description Good barrier use");
            Assert.Contains("You have 0 best practices to submit", result.Item1);
            Assert.Contains("\"Description\":\"Good barrier use\"", result.Item2);
            Assert.Contains("\"LsrItemConfigIds\":[1,3]", result.Item2);
            Assert.Contains("\"Images\":[{", result.Item2);
        }

        /// <summary>
        /// Both dates are computed once from today's date, so one is always in the future and the
        /// other always in the past when the test starts.
        /// </summary>
        static readonly string Tomorrow = "date date " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), Yesterday = "date date " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");

        [Fact]
        public async Task CloseCallFormRefusesGapsAndFutureShowsTheGpsMessageDropsACancelledPickKeepsEditsAndStaysOffline()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            // A device whose time format has its own AM/PM words, so a stored time is read back in that culture.
            app.Settings["LC_ALL"] = "ko_KR.UTF-8";
            try
            {
                var screen = app.Run(SignIn.Concat(new[] { "tap Settings", "pick Division Signalling", "pick Project Resignalling East", "menu Close calls",
                    "tap Add", "wait 500", "tap Save", "answer OK", "type Location Depot A", "pick Site type Depot", "pick Status Open", "type Description Trip hazard",
                    "type Resolution Moved cable", Tomorrow, "tap Save", "answer OK", Yesterday, "time time 09:15", "tap GPS", "wait 520", "answer Close", "tap Images", "wait 500",
                    "tap Gallery", "wait 501", "tap Camera", "wait 502", "tap 2", "wait 503", "tap Image 1", "wait 504", "tap 2", "wait 505", "back", "tap Save", "wait 506",
                    "tap Add", "wait 507", "type Location X", "pick Site type Office", "pick Status Open", "type Description Second", "type Resolution R", Yesterday,
                    "tap Save", "wait 508", "tap 5", "wait 509", "tap Trip hazard", "wait 510", "pick Status Closed", "tap Save", "wait 511", "tap Trip hazard", "wait 512" }).ToArray());
                // The Settings choices must already show on the new form.
                Assert.Contains("Division [picker] \"Signalling\"", Step(screen, "wait 500"));
                Assert.Contains("Project [picker] \"Resignalling East\"", Step(screen, "wait 500"));
                Assert.Contains("Please fill in all mandatory fields.", screen);
                Assert.Contains("The date and time cannot be in the future.", screen);
                // No location is configured here, so the GPS tap shows this prompt, which is then
                // closed.
                Assert.Contains("Please turn on location services.", Step(screen, "wait 520"));
                // No gallery photo is configured, so the gallery pick adds nothing.
                Assert.Contains("Images: 0", Step(screen, "wait 501"));
                // The opened image offers delete, and after deleting it the count goes back to
                // zero.
                Assert.Contains("icon_delete.png", Step(screen, "wait 504"));
                Assert.Contains("Images: 0", Step(screen, "wait 505"));
                // Two close calls are listed before "tap 5" and one after it.
                Assert.Contains("You have 2 close calls", Step(screen, "wait 508"));
                Assert.Contains("You have 1 close calls", Step(screen, "wait 509"));
                // The reopened record keeps the status edit, and the stored time is read back as
                // entered under the Korean culture.
                Assert.Contains("Status [picker] \"Closed\"", Step(screen, "wait 512"));
                Assert.Contains("time: 09:15", Step(screen, "wait 512"));

                // In offline mode the network check fails, so the submission stops and the close
                // call stays listed.
                app.Settings["SELMENEX_OFFLINE"] = "1";
                screen = app.Run("answer OK", "menu Close calls", "tap Submit", "answer Yes", "wait 3000", "tap Close", "wait 500");
                Assert.Contains("Checking the network connection | (cross.png)", screen);
                Assert.Contains("Trip hazard", Step(screen, "wait 500"));
                Assert.Contains("You have 1 close calls", Step(screen, "wait 500"));
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task BestPracticeFormRefusesGapsAndFuturePicksAndDeletesImagesAndKeepsEdits()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            // Writes a temporary image file and points the gallery at it, so a gallery pick has a
            // real file; finally deletes it.
            var photo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            app.Settings["SELMENEX_PHOTO"] = photo;
            try
            {
                var screen = app.Run(SignIn.Concat(new[] { "tap Settings", "pick Division Signalling", "pick Project Resignalling East", "menu Best practices",
                    "tap Add", "wait 500", "tap Save", "answer OK", "pick Site type Station", "type Location Platform 3", "type Description Good barrier use",
                    Tomorrow, "tap Save", "answer OK", Yesterday, "tap Images", "wait 501", "tap Gallery", "wait 502", "tap 2", "wait 503", "tap Image 1", "wait 504",
                    "tap 2", "wait 505", "tap Gallery", "tap 2", "wait 506", "tap 4", "wait 507", "back", "pick Site type Depot", "tap Save", "wait 508",
                    "tap Add", "wait 509", "pick Site type Office", "type Location L", "type Description Second", Yesterday, "tap Save", "wait 510",
                    "tap 5", "wait 511", "tap Good barrier use", "wait 512" }).ToArray());
                Assert.Contains("Division [picker] \"Signalling\"", Step(screen, "wait 500"));
                Assert.Contains("Project [picker] \"Resignalling East\"", Step(screen, "wait 500"));
                Assert.Contains("Please fill in all mandatory fields.", screen);
                Assert.Contains("The date and time cannot be in the future.", screen);
                // Picking from the gallery opens the drawing page before the image is added.
                Assert.Contains("FeatureImageDrawingPage", Step(screen, "wait 502"));
                Assert.Contains("Images: 1", Step(screen, "wait 503"));
                Assert.Contains("icon_delete.png", Step(screen, "wait 504"));
                Assert.Contains("Images: 0", Step(screen, "wait 505"));
                // A second gallery pick brings the count back to one, and "tap 4" takes it back to
                // zero.
                Assert.Contains("Images: 1", Step(screen, "wait 506"));
                Assert.Contains("Images: 0", Step(screen, "wait 507"));
                Assert.Contains("You have 2 best practices", Step(screen, "wait 510"));
                Assert.Contains("You have 1 best practices", Step(screen, "wait 511"));
                // The site type is changed after returning from Images, and the reopened record
                // must keep that change.
                Assert.Contains("Site type [picker] \"Depot\"", Step(screen, "wait 512"));
            }
            finally
            {
                await app.DisposeAsync();
                File.Delete(photo);
            }
        }
    }
}
