using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using static Selmenex.Tests.AppRun;

namespace Selmenex.Tests
{
    public class ExchangeInnovationJobTests
    {

        [Fact]
        public async Task SafetyExchangeWithBehavioursAndImageKeepsThemWhenEditedAndIsSubmitted()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // The UK company's safety conversations tile opens safety exchanges.
                var screen = app.Run(SignIn.Concat(new[] { "tap Safety conversations", "wait 500", "tap Add", "pick Division Signalling",
                    "pick Project Resignalling East", "type Location Depot A", "type Held with Bob", "type Result All good",
                    "tap 10", "toggle 1", "toggle 2", "tap OK", "tap 11", "toggle 2", "toggle 4", "tap OK",
                    "tap Images", "tap Camera", "tap 2", "back", "tap Save", "answer OK",
                    "tap Bob", "type Held with Bobby", "tap Save", "answer OK", "tap Submit", "answer Yes", "wait 3000", "tap Close" }).ToArray());
                Assert.Contains("Safe: 1 Selected behaviours", screen);
                Assert.Contains("Uploading safety conversations... | (tick.png)", screen);
                Assert.Contains("You have 0 safety exchanges to submit", Last(screen));

                // Reopening rebuilds the saved behaviours, so the second save writes them back.
                var record = await Record(app, "safetyexchange");
                Assert.Equal("Bobby", (string)record["ConversationHeldWith"]);
                Assert.Equal(new[] { 1, 2 }, record["Behaviours"].Select(b => (int)b["BehaviourTypeId"]));
                Assert.Equal(new[] { 1, 4 }, record["Behaviours"].Select(b => (int)b["SafetyBehaviourConfigs"].Single()["SafetyBehaviourConfigId"]));
                Assert.Single(record["Images"]);
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task InnovationIsEditedOneIsDeletedAndTheOtherSubmitted()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                var screen = app.Run(SignIn.Concat(new[] { "tap Innovation ideas", "tap Add", "pick Division Signalling", "type Description Better ladders",
                    "type Benefits Fewer falls", "tap Save", "tap Better ladders", "type Description Better ladders v2", "tap Save",
                    "tap Add", "pick Division Track Renewals", "type Description Dropped", "type Benefits None", "tap Save", "tap 5",
                    "tap Submission", "answer Yes", "wait 3000", "tap Close" }).ToArray());
                Assert.Contains("Uploading innovations... | (tick.png)", screen);
                Assert.Contains("You have 0 Innovation ideas", Last(screen));

                var record = await Record(app, "innovation");
                Assert.Equal("Better ladders v2", (string)record["Description"]);
                Assert.Equal("Signalling", (string)record["ProjectDivision"]["Description"]);
            }
            finally
            {
                await app.DisposeAsync();
            }
        }
    }
}
