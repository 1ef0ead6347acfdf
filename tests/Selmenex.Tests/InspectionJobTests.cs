/*
 * End-to-end tests for safety and vehicle inspections. Each test owns an AppRun and disposes it in
 * finally. NewSafetyInspection is the shared script that creates and saves an inspection header
 * and moves on to its questions. Some tests call Run several times on the same app to model
 * closing and reopening it. Those tests check that answers stored in an earlier run survive into
 * the next one. Uploaded records are fetched with Record and compared with what was typed.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using static Selmenex.Tests.AppRun;

namespace Selmenex.Tests
{
    public class InspectionJobTests
    {
        /// <summary>
        /// Shared opening: fills the header, saves it, switches on item 2 and continues to the
        /// questions that the tests answer.
        /// </summary>
        private static readonly string[] NewSafetyInspection = { "tap Safety inspections", "tap Add", "pick Division Signalling", "pick Project Resignalling East",
            "pick Site type Depot", "type Location Leeds depot", "type Site manager Bob", "tap Save", "toggle 2", "tap Continue" };


        [Fact]
        public async Task SafetyInspectionWithAnswersAndAnImageIsSubmittedAndCleared()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // Answers Yes to question 2 and N/A to question 4, types a comment into field 5,
                // and adds a camera image before saving and submitting.
                var screen = app.Run(SignIn.Concat(NewSafetyInspection).Concat(new[] { "pick 2 Yes", "pick 4 N/A", "type 5 spare kit",
                    "tap Images", "tap Camera", "tap 2", "wait 500", "back", "tap Save", "tap Submission", "answer Yes", "wait 5000", "tap Close" }).ToArray());
                Assert.Contains("Uploading safety inspections... | (tick.png)", screen);
                Assert.Contains("You have 0 inspections to submit", Last(screen));

                var record = await Record(app, "safetyinspection");
                Assert.Equal("Leeds depot", (string)record["Location"]);
                Assert.Equal("Resignalling East", (string)record["Project"]["Description"]);
                // Yes and N/A upload as 1 and -1, and the field-5 comment lands on the second
                // answer.
                Assert.Equal(new[] { 1, -1 }, record["Answers"].Select(a => (int)a["Answer"]));
                Assert.Equal("spare kit", (string)record["Answers"][1]["Comment"]);
                Assert.Single(record["Images"]);
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task NoAnswerInASafetyInspectionRaisesACloseCall()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // Images saves the answers first without writing their close calls; Save writes them.
                var screen = app.Run(SignIn.Concat(NewSafetyInspection).Concat(new[] { "pick 2 No", "type 3 broken", "pick 4 Yes", "tap Images", "back", "tap Save" }).ToArray());
                // A No answer leads the app to offer a close call.
                Assert.Contains("Raise a close call from this inspection?", screen);

                // A new Run on the same app finds the close call that Save wrote. It is described
                // from the question text with the typed comment in brackets.
                screen = app.Run("wait 2000", "answer OK", "tap Close calls");
                Assert.Contains("PPE - Hard hats worn - No (broken)", Last(screen));
                Assert.Contains("You have 1 close calls to submit", Last(screen));
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task VehicleInspectionOfASettingsVehicleIsCompletedAndSubmitted()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // Adds a vehicle in Settings with toggle 2 on; the uploaded record later shows
                // PersonalVehicle true.
                app.Run(SignIn.Concat(new[] { "tap Settings", "tap Vehicle", "tap Add vehicle", "type 1 ab12 cde", "toggle 2", "tap Save", "answer Ok" }).ToArray());
                // The registration typed as ab12 cde is picked as AB12CDE. Backing out after the
                // first page leaves the inspection unfinished.
                var screen = app.Run("wait 2000", "answer OK", "tap Vehicle inspections", "tap Add", "pick Division Track Renewals", "pick Project Midland Main Line",
                    "pick Vehicle AB12CDE", "tap Save", "back", "back", "screen");
                // Only completed inspections can be submitted.
                Assert.Contains("You have 0 out of 1 vehicle inspections to submit", Last(screen));
                // With nothing complete the Submit button stays disabled.
                Assert.Contains("Submit (button, disabled)", Last(screen));

                // The app is closed at the fit-to-drive question, so the stored answers are opened again and saved once more.
                app.Run("wait 2000", "answer OK", "tap Vehicle inspections", "tap AB12CDE", "tap Save", "toggle 1", "type 4 lamp out", "tap Save", "answer Continue");
                // The third run reopens the inspection, saves both pages, continues, answers Yes
                // to the fit-to-drive question, then submits.
                screen = app.Run("wait 2000", "answer OK", "tap Vehicle inspections", "tap AB12CDE", "tap Save", "tap Save",
                    "answer Continue", "answer Yes", "tap Submit", "answer Yes", "wait 5000", "tap Close");
                // The comment typed in the interrupted run is still shown, so those answers were
                // stored.
                Assert.Contains("[4] Comments [entry] \"lamp out\"", screen);
                Assert.Contains("Uploading vehicle inspections... | (tick.png)", screen);
                Assert.Contains("You have 0 out of 0 vehicle inspections to submit", Last(screen));

                var record = await Record(app, "vehicleinspection");
                Assert.Equal("AB12CDE", (string)record["Registration"]);
                Assert.True((bool)record["PersonalVehicle"]);
                // Answering Yes to fit to drive gives status 1; the other vehicle test, which
                // answers No, gets 2.
                Assert.Equal(1, (int)record["Status"]["Identity"]);
                // Toggle 1 on question 1 gives answer 1, and question 2 stays 0 with the lamp out
                // comment.
                Assert.Equal(new[] { 1, 0 }, record["Answers"].Select(a => (int)a["Answer"]));
                Assert.Equal("lamp out", (string)record["Answers"][1]["Comment"]);
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task SafetyInspectionFormKeepsItsRulesAndEdits()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // The form is refused empty and with a 2099 date. Continuing with nothing switched
                // on and then saving without answers are both refused. The inspection is then
                // answered, renamed from Leeds to York, saved again, and removed with tap 3.
                var screen = app.Run(SignIn.Concat(new[] { "tap Settings", "pick Division Signalling", "pick Project Resignalling East", "menu Safety Inspections", "tap Add",
                    "tap Save", "answer OK", "pick Site type Depot", "type Location Leeds", "type Site manager Bob", "date 2 2099-01-01", "tap Save", "answer OK",
                    "date 2 2020-06-01", "time 3 09:00", "tap Save", "tap Continue", "answer OK", "toggle 2", "tap Continue", "tap Save", "answer OK",
                    "pick 2 Yes", "pick 4 N/A", "tap Save", "tap Leeds", "type Location York", "tap Save", "tap Continue", "tap Save", "wait 500", "screen", "tap 3" }).ToArray());
                Assert.Contains("[4] Division [picker] \"Signalling\"", screen);
                Assert.Contains("[5] Project [picker] \"Resignalling East\"", screen);
                Assert.Contains("Please fill in all mandatory fields.", screen);
                Assert.Contains("The date and time cannot be in the future.", screen);
                // The newline pins the placeholder to the end of its line, so the item must still
                // show Please select and nothing after it.
                Assert.Contains("System information - Please select\n", screen);
                Assert.Contains("Please select an answer for every question.", screen);
                // The list line joins the edited location with the date and time fields: York,
                // 2020-06-01 and 09:00.
                Assert.Contains("[2] York - 2020-06-01T09:00", screen);
                Assert.Contains("You have 0 inspections to submit", Last(screen));
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task VehicleInspectionOfAnotherRegistrationNotFitToDriveIsSubmitted()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // Uses the Other vehicle, types a registration and edits it, then answers question
                // 2 with a comment and No to fit to drive. A second unfinished inspection is added
                // and removed with tap 5 before the submission.
                var screen = app.Run(SignIn.Concat(new[] { "tap Settings", "pick Division Track Renewals", "pick Project Midland Main Line", "menu Vehicle Inspections",
                    "tap Add", "pick Vehicle Other", "tap Save", "answer OK", "type Vehicle registration zz11 zzz", "date 1 2099-01-01", "tap Save", "answer OK",
                    "date 1 2020-06-01", "time 2 07:30", "tap Save", "back", "back", "tap ZZ11ZZZ", "type Vehicle registration zz22 zzz", "tap Save", "type 2 flat",
                    "tap Save", "answer Continue", "answer No", "tap Add", "pick Vehicle Other", "type Vehicle registration del1", "tap Save", "back", "back", "tap 5",
                    "tap Submit", "answer Yes", "wait 5000", "tap Close" }).ToArray());
                Assert.Contains("Please fill in all mandatory fields.", screen);
                Assert.Contains("The date and time cannot be in the future.", screen);
                // Two inspections exist, but only the completed one counts toward the submit
                // total.
                Assert.Contains("You have 1 out of 2 vehicle inspections to submit", screen);
                Assert.Contains("You have 0 out of 0 vehicle inspections to submit", Last(screen));

                var record = await Record(app, "vehicleinspection");
                // The edit from zz11 zzz to zz22 zzz wins, and it is stored in upper case without
                // the space.
                Assert.Equal("ZZ22ZZZ", (string)record["Registration"]);
                Assert.False((bool)record["PersonalVehicle"]);
                // Answering No to fit to drive gives status 2.
                Assert.Equal(2, (int)record["Status"]["Identity"]);
                Assert.Equal("Midland Main Line", (string)record["Project"]["Description"]);
                Assert.Equal(new[] { 0, 0 }, record["Answers"].Select(a => (int)a["Answer"]));
                Assert.Equal("flat", (string)record["Answers"][0]["Comment"]);
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

    }
}
