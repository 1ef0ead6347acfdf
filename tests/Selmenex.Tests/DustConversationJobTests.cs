/*
 * End-to-end tests for dust assessments and safety conversations. Each test starts its own AppRun,
 * signs in, scripts form entries, saving and submission, and disposes the run in finally.
 * Assertions read the recorded screen text, slices of it chosen by Step and Last, and the uploaded
 * record fetched through Record by report name. Two tests follow the path to the server. The other
 * two check refusals, defaults taken from Settings, editing and deletion without submitting.
 */
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using static Selmenex.Tests.AppRun;

namespace Selmenex.Tests
{
    public class DustConversationJobTests
    {

        [Fact]
        public async Task DustAssessmentTakesItsStatusFromTheMatrixAndIsSubmitted()
        {
            // InitializeAsync must finish before any Run. The try/finally makes DisposeAsync run
            // even when an assertion throws.
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // The bare screen command records the form after the dry, close, towards-people
                // choices and before Weather changes to Wet, so both risk results end up in the
                // transcript.
                var screen = app.Run(SignIn.Concat(new[] { "tap Dust assessments", "tap Add", "pick Division Signalling", "pick Project Resignalling East",
                    "type Work type Grinding", "type Location Depot A", "pick Weather Dry", "pick Ground Dry ground", "pick Distance Under 10 m",
                    "pick Wind direction Towards people", "screen", "pick Weather Wet", "tap Save", "tap Submission", "answer Yes", "wait 3000", "tap Close" }).ToArray());
                // Dry weather, dry ground, under 10 m and wind towards people give the high-risk
                // row and status image 3.
                Assert.Contains("High risk - FFP3 mask and goggles", screen);
                Assert.Contains("(matrix_status_3.png)", screen);
                // After the switch to wet weather the matrix drops to low risk and status image 1.
                Assert.Contains("Low risk - no extra PPE", Step(screen, "pick Weather Wet", true));
                Assert.Contains("(matrix_status_1.png)", Step(screen, "pick Weather Wet", true));
                Assert.Contains("Uploading dust assessments... | (tick.png)", screen);
                // A successful submission empties the local list.
                Assert.Contains("You have 0 dust assessments", Last(screen));

                // Wet on dry ground is a primary row, so the secondary choices go back to N/A.
                var record = await Record(app, "dust");
                // Identity 1 matches the low-risk result shown on screen. Distance was picked as
                // under 10 m but uploads as -1.
                Assert.Equal(1, (int)record["AssessmentStatus"]["Identity"]);
                Assert.Equal(-1, (int)record["Distance"]["Identity"]);
                Assert.Equal("Depot A", (string)record["Location"]);
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task SafetyConversationWithVerificationOptionsIsSubmitted()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // UK and France get safety exchanges instead, so another company is chosen.
                app.Run(SignIn.Concat(new[] { "tap Settings", "tap Profile", "pick Company Jalrebex Rail Ireland", "tap Save", "wait 3000", "tap Close" }).ToArray());
                // A second Run carries on with the same app after the company change and opens by
                // answering a prompt. Toggles 10 and 13 and the comment in field 15 fill the
                // verification part, and a close call is raised from the form before it is saved.
                var screen = app.Run("wait 2000", "answer OK", "tap Safety conversations", "tap Add", "pick Division Civils", "pick Project Dublin Depot",
                    "type Location Quay 1", "type Held with Bob", "pick Type Verification", "toggle 10", "toggle 13", "type 15 Found a gap",
                    "tap Close calls", "wait 800", "pick Site type Depot", "pick Status Open", "type Description Loose cable", "type Resolution Tied", "tap Save", "wait 800",
                    "tap Save", "answer OK", "menu Close Calls", "tap Submit", "answer Yes", "wait 3000", "tap Close",
                    "menu Safety Conversations", "tap Submit", "answer Yes", "wait 3000", "tap Close");
                // Saving while a close call is still pending shows this warning. That is why the
                // script submits the close calls before the conversation.
                Assert.Contains("You have close calls or best practices that have not been synced.", screen);
                Assert.Contains("Uploading safety conversations... | (tick.png)", screen);
                Assert.Contains("You have 0 conversations", Last(screen));

                var record = await Record(app, "safetyconversation");
                Assert.Equal(1, (int)record["ConversationType"]["Identity"]);
                // Switches 10 and 13 on screen upload as verification options 1 and 4.
                Assert.Equal(new[] { 1, 4 }, record["ConversationOptions"].Select(o => (int)o["VerificationOptionId"]));
                Assert.Equal("Dublin Depot", (string)record["Project"]["Description"]);
                // The close call raised from the conversation carries its guid.
                Assert.Equal((string)record["ParentGuid"], (string)(await Record(app, "closecall"))["ParentGuid"]);
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task DustAssessmentRefusesMissingFieldsNoMatrixResultAndFutureDatesTakesDefaultsAndIsEditedAndDeleted()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // Division and project are set in Settings first. The form is then refused empty,
                // refused again without a wind direction, refused for a 2030 date, and saved with
                // a 2020 date. Item 2 is edited and reopened, and the final tap 3 leaves the list
                // empty.
                var screen = app.Run(SignIn.Concat(new[] { "menu Settings", "pick Division Signalling", "pick Project Resignalling East", "menu Dust Assessments",
                    "tap Add", "wait 500", "tap Save", "answer OK", "type Work type Grinding", "type Location Depot A", "pick Weather Dry", "pick Ground Dry ground",
                    "pick Distance Under 10 m", "tap Save", "answer OK", "pick Wind direction Away from people", "date 2 2030-01-01", "tap Save", "answer OK",
                    "date 2 2020-01-06", "tap Save", "wait 500", "tap 2", "wait 500", "type Location Depot B", "toggle 12", "tap Save", "wait 500",
                    "tap 2", "wait 500", "back", "tap 3", "wait 500" }).ToArray());
                // Division and project on a new form come from the Settings picks made before
                // opening it.
                Assert.Contains("Division [picker] \"Signalling\"", Step(screen, "tap Add", true));
                Assert.Contains("Project [picker] \"Resignalling East\"", Step(screen, "tap Add", true));
                // Exactly two refusals: the empty save and the save without wind direction. The
                // matrix gives no result until all four choices are made, as the next assertion
                // shows.
                Assert.Equal(2, Regex.Matches(screen, "Please fill in all mandatory fields").Count);
                Assert.DoesNotContain("risk", Step(screen, "pick Distance Under 10 m", true));
                Assert.Contains("Medium risk - FFP2 mask", Step(screen, "pick Wind direction Away from people", true));
                Assert.Contains("The date and time cannot be in the future.", screen);
                Assert.Contains("Location [entry] \"Depot B\"", Step(screen, "tap 2", true));
                // The reopened form shows the switch turned on before the second save, so the edit
                // was stored.
                Assert.Contains("switch: on", Step(screen, "tap 2", true));
                Assert.Contains("You have 0 dust assessments", Last(screen));
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task SafetyConversationRefusesMissingFieldsAndFutureDatesTakesDefaultsClearsOptionsAndIsEditedAndDeleted()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                app.Run(SignIn.Concat(new[] { "tap Settings", "tap Profile", "pick Company Jalrebex Rail Ireland", "tap Save", "wait 3000", "tap Close" }).ToArray());
                // Picking Education and then Verification again must clear the switch turned on
                // earlier. Education shows its own question meanwhile.
                var screen = app.Run("wait 2000", "answer OK", "menu Settings", "pick Division Civils", "pick Project Dublin Depot", "menu Safety Conversations",
                    "tap Add", "wait 500", "tap Save", "answer OK", "type Location Quay 1", "type Held with Bob", "type 10 Found a gap", "pick Type Verification", "toggle 10",
                    "pick Type Education", "pick Type Verification", "date 2 2030-01-01", "tap Save", "answer OK", "date 2 2020-01-06", "tap Save", "answer OK",
                    "tap 2", "wait 500", "type Held with Bob Smith", "tap Save", "answer OK", "tap 2", "wait 500", "back", "tap 3", "wait 500");
                Assert.Contains("Division [picker] \"Civils\"", Step(screen, "tap Add", true));
                Assert.Contains("Project [picker] \"Dublin Depot\"", Step(screen, "tap Add", true));
                Assert.Contains("Please fill in all mandatory fields.", screen);
                Assert.Contains("What did you learn?", Step(screen, "pick Type Education", true));
                Assert.DoesNotContain("switch: on", Step(screen, "pick Type Verification", true));
                Assert.Contains("The date and time cannot be in the future.", screen);
                // The reopened record shows the edited Held with value, so the second save
                // replaced the first.
                Assert.Contains("Held with [entry] \"Bob Smith\"", Step(screen, "tap 2", true));
                Assert.Contains("You have 0 conversations", Last(screen));
            }
            finally
            {
                await app.DisposeAsync();
            }
        }
    }
}
