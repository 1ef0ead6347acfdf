/*
 * End-to-end tests for safety exchanges and innovation ideas. Each test owns an AppRun, runs one
 * long script of UI commands, and then checks the screen transcript and the records the server
 * received through Record. The exchange test sets a fake location, builds behaviours, adds an
 * image and raises a linked close call. It also edits the exchange, so the upload must still carry
 * what was built before the edit. The last test checks defaults and refusals on both forms without
 * submitting anything.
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
                app.Settings["SELMENEX_LOCATION"] = "51.5,-0.1";
                // Taps 10 and 11 open behaviour sections, whose toggles and comment are confirmed
                // with OK. Tapping Bob reopens the saved exchange; a close call is raised from it,
                // Held with is changed to Bobby, and the exchange is saved again and submitted.
                var screen = app.Run(SignIn.Concat(new[] { "tap Safety conversations", "wait 500", "tap Add", "pick Division Signalling",
                    "pick Project Resignalling East", "type Location Depot A", "type Held with Bob", "type Accompanied by Carol", "type Result All good",
                    "date 2 2020-01-06", "tap GPS", "tap 10", "toggle 1", "toggle 2", "type 5 Good brief", "tap OK", "tap 11", "toggle 2", "toggle 4", "tap OK",
                    "tap Images", "tap Camera", "tap 2", "back", "tap Save", "answer OK", "tap Bob", "wait 500",
                    // A close call raised from the exchange carries its guid.
                    "tap Close calls", "wait 500", "pick Site type Depot", "pick Status Open", "type Description Loose cable", "type Resolution Tied", "tap Save", "wait 500",
                    "type Held with Bobby", "tap Save", "answer OK", "tap Submit", "answer Yes", "wait 3000", "tap Close",
                    "menu Close Calls", "wait 500", "tap Submit", "answer Yes", "wait 1000", "tap Close" }).ToArray());
                Assert.Contains("Safe: 1 Selected behaviours", screen);
                Assert.Contains("Uploading safety conversations... | (tick.png)", screen);
                // Last would show the close-call list reached at the end, so the slice starts at
                // the last Close that led to a Safety screen. If no such screen appears,
                // LastIndexOf gives -1 and Substring throws, failing the test.
                Assert.Contains("You have 0 safety exchanges to submit", screen.Substring(screen.LastIndexOf("> tap Close\n=== Safety")));

                // Reopening rebuilds the saved behaviours, so the second save writes them back.
                var record = await Record(app, "safetyexchange");
                Assert.Equal("Bobby", (string)record["ConversationHeldWith"]);
                // Two behaviours upload with types 1 and 2, each with a single config, 1 then 4.
                Assert.Equal(new[] { 1, 2 }, record["Behaviours"].Select(b => (int)b["BehaviourTypeId"]));
                Assert.Equal(new[] { 1, 4 }, record["Behaviours"].Select(b => (int)b["SafetyBehaviourConfigs"].Single()["SafetyBehaviourConfigId"]));
                Assert.Single(record["Images"]);
                Assert.Equal("Carol", (string)record["AccompaniedBy"]);
                // Tapping GPS took the latitude from the SELMENEX_LOCATION setting set above.
                Assert.Equal(51.5m, (decimal)record["Latitude"]);
                // The typed date survives; only the date part is compared, since the time may
                // vary.
                Assert.Equal(new DateTime(2020, 1, 6), ((DateTime)record["ConversationDate"]).Date);
                Assert.Equal("Good brief", (string)record["Behaviours"][0]["Comment"]);
                Assert.NotEmpty((string)record["ParentGuid"]);
                Assert.Equal((string)record["ParentGuid"], (string)(await Record(app, "closecall"))["ParentGuid"]);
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
                // Date field 2 and time field 3 set the first idea's moment. The idea is then
                // reopened and renamed. A second idea is added and removed with tap 5 before the
                // submission.
                var screen = app.Run(SignIn.Concat(new[] { "tap Innovation ideas", "tap Add", "pick Division Signalling", "type Description Better ladders",
                    "type Benefits Fewer falls", "date 2 2020-01-06", "time 3 08:15", "tap Save", "tap Better ladders", "type Description Better ladders v2", "tap Save",
                    "tap Add", "pick Division Track Renewals", "type Description Dropped", "type Benefits None", "tap Save", "tap 5",
                    "tap Submission", "answer Yes", "wait 3000", "tap Close" }).ToArray());
                Assert.Contains("Uploading innovations... | (tick.png)", screen);
                Assert.Contains("You have 0 Innovation ideas", Last(screen));

                var record = await Record(app, "innovation");
                Assert.Equal("Better ladders v2", (string)record["Description"]);
                // The separate date and time inputs combine into one InnovationDate of 2020-01-06
                // 08:15.
                Assert.Equal(new DateTime(2020, 1, 6, 8, 15, 0), (DateTime)record["InnovationDate"]);
                // The division is uploaded by its description text.
                Assert.Equal("Signalling", (string)record["ProjectDivision"]["Description"]);
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task ExchangeAndInnovationFormsPreselectTheDefaultsAndRefuseMissingFieldsAndFutureDates()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                // Division and project are set in Settings. Each form is then saved empty and with
                // a 2030 date before a valid entry. The saved exchange is removed with tap 3, and
                // the innovation form is left after its second refusal.
                var screen = app.Run(SignIn.Concat(new[] { "menu Settings", "pick Division Signalling", "pick Project Resignalling East",
                    "menu Safety Exchanges", "wait 500", "tap Add", "wait 500", "tap Save", "answer OK", "type Location Depot", "type Held with Dave",
                    "type Result Fine", "date 2 2030-01-01", "tap Save", "answer OK", "date 2 2020-01-06", "tap Save", "answer OK", "wait 500", "tap 3", "wait 500",
                    "menu Innovation ideas", "wait 500", "tap 1", "wait 500", "tap Save", "answer OK", "type Description Idea", "type Benefits Some",
                    "date 2 2030-01-01", "tap Save", "answer OK" }).ToArray());
                Assert.Contains("You have 0 safety exchanges to submit", Step(screen, "menu Safety Exchanges", true));
                Assert.Contains("Division [picker] \"Signalling\"", Step(screen, "wait 500", true));
                Assert.Contains("Project [picker] \"Resignalling East\"", Step(screen, "tap Add", true));
                // Each form refuses once for a missing field and once for a future date.
                Assert.Equal(new[] { 2, 2 }, new[] { "fill in all mandatory", "in the future" }.Select(t => screen.Split(t).Length - 1));
                // The valid 2020 exchange was stored before tap 3 removed it.
                Assert.Contains("You have 1 safety exchanges to submit", screen);
                Assert.Contains("You have 0 safety exchanges to submit", Step(screen, "tap 3", true));
                Assert.Contains("You have 0 Innovation ideas", Step(screen, "menu Innovation ideas", true));
            }
            finally
            {
                await app.DisposeAsync();
            }
        }
    }
}
