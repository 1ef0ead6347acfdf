using Xunit;

namespace Selmenex.Tests
{
    public class StartTests
    {
        [Fact]
        public async System.Threading.Tasks.Task FirstStartShowsTheCarouselThenThePreProfileCheckAndASecondStartKeepsTheProfile()
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                var first = app.Run("tap Continue", "tap 1", "type User name alice", "tap Save", "answer OK", "wait 2000", "tap Close");
                Assert.StartsWith("=== SELMENEX (CarouselView1)", first.Substring(first.IndexOf("===")));
                Assert.Contains("=== SELMENEX (PreProfileCheck)", first);
                Assert.Contains("Verifying credentials | (tick.png)", first);
                Assert.Contains("=== Dashboard (DashboardView)", first);

                var second = app.Run("answer OK", "menu Close calls");
                Assert.DoesNotContain("CarouselView1", second);
                Assert.DoesNotContain("PreProfileCheck", second);
                Assert.Contains("=== Dashboard (DashboardView)", second);
                Assert.Contains("=== Close calls (CloseCallsListView)", second);
            }
            finally
            {
                await app.DisposeAsync();
            }
        }
    }
}
