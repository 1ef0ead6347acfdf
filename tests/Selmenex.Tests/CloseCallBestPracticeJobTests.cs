using System;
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
            try
            {
                var steps = SignIn.Concat(new[] { "tap " + feature, "tap Add" }).Concat(fill)
                    .Concat(new[] { "tap Please select", "toggle 1", "toggle 3", "tap OK", "tap Images", "wait 500", "tap Camera", "wait 500", "tap 2", "wait 500",
                        "back", "wait 500", "tap Save", "wait 500", "tap Submit", "answer Yes", "wait 3000", "tap Close", "wait 500" });
                var screen = app.Run(steps.ToArray());
                using (var http = new HttpClient())
                {
                    var stored = await http.GetStringAsync(app.Server.Urls.First() + "/admin/reports/" + kind);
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
                "pick Site type Depot", "pick Status Open", "type Description Trip hazard", "type Resolution Moved cable");
            Assert.Contains("You have 0 close calls to submit", result.Item1);
            Assert.Contains("\"Description\":\"Trip hazard\"", result.Item2);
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
    }
}
