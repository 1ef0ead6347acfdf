using System.Linq;
using System.Net.Http;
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
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                var screen = app.Run(SignIn.Concat(new[] { "tap Dust assessments", "tap Add", "pick Division Signalling", "pick Project Resignalling East",
                    "type Work type Grinding", "type Location Depot A", "pick Weather Dry", "pick Ground Dry ground", "pick Distance Under 10 m",
                    "pick Wind direction Towards people", "screen", "pick Weather Wet", "tap Save", "tap Submission", "answer Yes", "wait 3000", "tap Close" }).ToArray());
                Assert.Contains("High risk - FFP3 mask and goggles", screen);
                Assert.Contains("Uploading dust assessments... | (tick.png)", screen);
                Assert.Contains("You have 0 dust assessments", Last(screen));

                // Wet on dry ground is a primary row, so the secondary choices go back to N/A.
                var record = await Record(app, "dust");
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
                var screen = app.Run("wait 2000", "answer OK", "tap Safety conversations", "tap Add", "pick Division Civils", "pick Project Dublin Depot",
                    "type Location Quay 1", "type Held with Bob", "pick Type Verification", "toggle 10", "toggle 13", "type 15 Found a gap",
                    "tap Save", "answer OK", "tap Submit", "answer Yes", "wait 3000", "tap Close");
                Assert.Contains("Uploading safety conversations... | (tick.png)", screen);
                Assert.Contains("You have 0 conversations", Last(screen));

                var record = await Record(app, "safetyconversation");
                Assert.Equal(1, (int)record["ConversationType"]["Identity"]);
                Assert.Equal(new[] { 1, 4 }, record["ConversationOptions"].Select(o => (int)o["VerificationOptionId"]));
                Assert.Equal("Dublin Depot", (string)record["Project"]["Description"]);
            }
            finally
            {
                await app.DisposeAsync();
            }
        }
    }
}
