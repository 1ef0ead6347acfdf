/*
 * End-to-end tests for safety and starter briefs, driven through AppRun. Each test starts an app
 * with its own local server, runs a scripted list of UI commands and checks the returned screen
 * transcript. Submitted data is then fetched from the server's admin reports endpoint for that
 * kind. AddBrief and Submit build the command lists; SubmitsAndEmpties chains sign-in, adding, GPS
 * and submission, then checks both the emptied list and the stored JSON. Every test disposes its
 * app in finally, so a failed assertion still shuts it down.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using static Selmenex.Tests.AppRun;

namespace Selmenex.Tests
{
    public class BriefJobTests
    {
        // Opens the feature, fills a brief with two rules, saves it, edits it, adds a camera image through Images and saves again.
        static string[] AddBrief(string feature, string description, params string[] own)
        {
            // The toggles pick rules 1 and 3, which later show in the stored report as
            // LsrItemConfigIds [1,3]. The brief is saved under the description "draft" and then
            // reopened by tapping that text before it is renamed.
            return new[] { "tap " + feature, "tap Add", "wait 500", "date 3 2024-05-06", "time 4 09:30", "pick Division Signalling", "pick Project Resignalling East", "pick Site type Depot",
                "type Location Euston", "type Description draft", "type Number briefed 5" }.Concat(own).Concat(new[] { "tap Please select", "toggle 1", "toggle 3", "tap OK", "tap Save", "wait 500",
                "tap draft", "wait 500", "type Description " + description, "tap Images", "wait 500", "tap Camera", "wait 500", "tap 2", "wait 500", "back", "wait 500", "tap Save", "wait 500" }).ToArray();
        }

        static string[] Submit(string button)
        {
            // The confirmation is answered Yes, and the three second wait gives the sync page time
            // to finish before Close is tapped.
            return new[] { "tap " + button, "answer Yes", "wait 3000", "tap Close", "wait 500" };
        }

        /// <summary>
        /// Fetches the JSON the server has stored for one report kind, using a client that is
        /// disposed after the call.
        /// </summary>
        static async Task<string> Stored(AppRun app, string kind)
        {
            using (var http = new HttpClient())
            {
                return await http.GetStringAsync(app.Server.Urls.First() + "/admin/reports/" + kind);
            }
        }

        static async Task SubmitsAndEmpties(string feature, string kind, string button, string empty, params string[] own)
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // A fixed device location makes the GPS tap fill latitude 51.5, which the stored
                // report must contain.
                app.Settings["SELMENEX_LOCATION"] = "51.5,-0.1";
                // The caller's own steps and the GPS tap are placed before the rules are picked,
                // so they land on the first save.
                var screen = app.Run(SignIn.Concat(AddBrief(feature, "Brief " + kind, own.Concat(new[] { "tap GPS", "wait 500" }).ToArray())).Concat(Submit(button)).ToArray());
                // A cross in the transcript marks a failed sync step, so none may appear.
                Assert.DoesNotContain("cross.png", screen);
                // Only the text after the last Close is searched, so list counts seen before
                // submitting can't satisfy the check.
                Assert.Contains(empty, screen.Substring(screen.LastIndexOf("> tap Close")));
                // Compact formatting is needed because the expected fragments below contain no
                // spaces.
                var stored = (await Record(app, kind)).ToString(Newtonsoft.Json.Formatting.None);
                foreach (var field in new[] { "\"Description\":\"Brief " + kind + "\"", "\"Location\":\"Euston\"", "Date\":\"2024-05-06T09:30:00", "\"NumberBriefed\":5",
                    "\"Description\":\"Depot\"", "\"Description\":\"Resignalling East\"", "\"Description\":\"Signalling\"", "\"LsrItemConfigIds\":[1,3]", "\"Latitude\":51.5", "\"Images\":[{" })
                {
                    Assert.Contains(field, stored);
                }
                // Only the safety brief test passes its own steps, which fill in the additional
                // moderator.
                if (own.Length > 0)
                {
                    Assert.Contains("\"AdditionalModerator\":\"Bob\"", stored);
                }
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public Task SafetyBriefWithRulesAndImageIsSubmittedAndTheListEmpties()
        {
            return SubmitsAndEmpties("Safety briefs", "safetybrief", "Submit", "You have 0 Safety briefs", "type Additional moderator Bob");
        }

        [Fact]
        public Task StarterBriefWithRulesAndImageIsSubmittedAndTheListEmpties()
        {
            return SubmitsAndEmpties("Starter briefs", "starterbrief", "Submission", "You have 0 starter briefs to submit");
        }

        // Per kind: the settings defaults fill division and project, a missing field and a future date are refused,
        // the edit is stored and the brief is deleted from the list (the code asks no confirm).
        [Fact]
        public async Task BriefFormRulesHoldForBothKinds()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // The first Save on an empty form must be refused, then a future date must be
                // refused; the brief is saved with a past date, renamed to "kept" and deleted.
                var steps = new[] { "wait 500", "tap Add", "wait 1000", "tap Save", "answer OK", "pick Site type Depot", "type Location Euston", "type Description draft",
                    "date 3 2030-01-01", "tap Save", "answer OK", "date 3 2024-05-06", "tap Save", "wait 500", "tap draft", "wait 1000", "type Description kept", "tap Save", "wait 500", "tap Delete", "wait 500" };
                // Division and project are chosen once in Settings, so the check that a new brief
                // already shows the project proves the defaults are applied.
                var screen = app.Run(SignIn.Concat(new[] { "menu Settings", "wait 500", "pick Division Signalling", "pick Project Resignalling East", "menu Safety briefs" })
                    .Concat(steps).Concat(new[] { "menu Starter briefs" }).Concat(steps).ToArray());
                // The transcript from the safety brief menu onward is split at the starter brief
                // menu, so each part covers one kind's run of the same steps.
                foreach (var part in screen.Substring(screen.IndexOf("> menu Safety briefs")).Split("> menu Starter briefs"))
                {
                    Assert.Contains("Project [picker] \"Resignalling East\"", part);
                    Assert.Contains("Please fill in all mandatory fields.", part);
                    Assert.Contains("The date and time cannot be in the future.", part);
                    Assert.Contains("You have 1 ", part);
                    Assert.Contains("] kept - ", part);
                    Assert.Contains("You have 0 ", Last(part));
                }
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task ARefusedUploadKeepsTheBrief()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                app.Run(SignIn.Concat(AddBrief("Safety briefs", "Kept")).ToArray());
                // A file where the server keeps this kind makes it refuse the upload.
                Directory.CreateDirectory(Path.Combine(app.Store, "reports"));
                // The empty file only has to exist; the server refuses this kind while it is
                // there.
                File.WriteAllText(Path.Combine(app.Store, "reports", "safetybrief"), "");
                var screen = app.Run(new[] { "answer OK", "tap Safety briefs" }.Concat(Submit("Submit")).ToArray());
                // The upload step shows a cross, and the list afterwards still counts the brief.
                Assert.Contains("Uploading safety briefs... | (cross.png)", screen);
                Assert.Contains("You have 1 Safety briefs", screen.Substring(screen.LastIndexOf("> tap Close")));
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task AThirdPartyIsCheckedForAuthorisationBeforeItsStarterBriefIsSent()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // Registers as a third party; the final wait lets the sign-up request reach the
                // server before it is approved.
                app.Run("tap Continue", "tap 2", "type First name Carl", "type Last name Con", "type Company Acme", "type Contact number 0123",
                    "type Email address carl@acme.test", "tap Save", "answer Continue", "wait 3000");
                string token;
                using (var http = new HttpClient())
                {
                    // Approving through the admin endpoint returns JSON, from which the regex
                    // takes the word characters of the Token value.
                    var approval = await (await http.PostAsync(app.Server.Urls.First() + "/admin/approvals/carl@acme.test/approve", null)).Content.ReadAsStringAsync();
                    token = Regex.Match(approval, "\"Token\":\"(\\w+)\"").Groups[1].Value;
                }
                // The app only accepts the third party after this token is entered.
                app.Run("answer OK", "type Token " + token, "tap Continue", "answer Ok", "wait 1000");
                var screen = app.Run(new[] { "answer OK" }.Concat(AddBrief("Starter briefs", "Contractor")).Concat(Submit("Submission")).ToArray());
                // The submission must pass the authorisation check and then upload, and the server
                // must record the brief under the email given at sign-up.
                Assert.Contains("Checking authorisation to submit | (tick.png)", screen);
                Assert.Contains("Uploading starter briefs... | (tick.png)", screen);
                Assert.Contains("\"UserName\":\"carl@acme.test\"", await Stored(app, "starterbrief"));
            }
            finally
            {
                await app.DisposeAsync();
            }
        }
    }
}
