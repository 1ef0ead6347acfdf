using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Selmenex.Tests
{
    /// <summary>
    /// Starts the app as its users do, through the host and MainActivity on the text screen, in a process of its own,
    /// against an in-process SelmenexServer; every run on the device (HOME) of the test that made it.
    /// </summary>
    public sealed class AppRun : IAsyncLifetime
    {
        /// <summary>Signs in on a first start as an employee and closes the sync page, leaving the dashboard.</summary>
        public static readonly string[] SignIn = { "tap Continue", "tap 1", "type User name alice", "tap Save", "answer OK", "wait 3000", "tap Close" };

        public string Home { get; } = Path.Combine(Path.GetTempPath(), "selmenex-run-" + Guid.NewGuid().ToString("N"));
        public string Store => Path.Combine(Home, "store");
        public WebApplication Server { get; private set; }
        /// <summary>Device settings (SELMENEX_OFFLINE, SELMENEX_LOCATION, SELMENEX_PHOTO) for the next runs.</summary>
        public Dictionary<string, string> Settings { get; } = new Dictionary<string, string>();

        public async Task InitializeAsync()
        {
            Server = SelmenexServer.Server.Build(new[] { "--urls", "http://127.0.0.1:0" }, Store);
            await Server.StartAsync();
        }

        public async Task DisposeAsync()
        {
            await Server.StopAsync();
            Directory.Delete(Home, true);
        }

        /// <summary>The one record of the one batch the server stored for this kind of report.</summary>
        public static async Task<JToken> Record(AppRun app, string kind)
        {
            var batches = JArray.Parse(await new HttpClient().GetStringAsync(app.Server.Urls.First() + "/admin/reports/" + kind));
            return Assert.Single(Assert.Single(batches)["Records"]);
        }

        /// <summary>Runs a test on a new device against its own server, with a client for the server's routes.</summary>
        public static async Task With(Func<AppRun, HttpClient, Task> test)
        {
            var app = new AppRun();
            await app.InitializeAsync();
            try
            {
                using (var http = new HttpClient { BaseAddress = new Uri(app.Server.Urls.First()) })
                {
                    await test(app, http);
                }
            }
            finally
            {
                await app.DisposeAsync();
            }
        }

        public static Task With(Action<AppRun> test)
        {
            return With((app, http) =>
            {
                test(app);
                return Task.CompletedTask;
            });
        }

        /// <summary>What the screen printed from the last run of a command starting so.</summary>
        public static string After(string screen, string command)
        {
            return screen.Substring(screen.LastIndexOf("> " + command));
        }

        /// <summary>What the screen printed for the first (or the last) run of this command, up to the next command.</summary>
        public static string Step(string screen, string command, bool last = false)
        {
            var start = last ? screen.LastIndexOf("> " + command + "\n") : screen.IndexOf("> " + command + "\n");
            var end = screen.IndexOf("\n> ", start + 1);
            return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
        }

        /// <summary>The last screen printed.</summary>
        public static string Last(string screen)
        {
            return screen.Substring(screen.LastIndexOf("==="));
        }

        /// <summary>Runs the app once with these screen commands (one per line) and returns what the screen printed.</summary>
        public string Run(params string[] commands)
        {
            return Run((IEnumerable<string>)commands);
        }

        /// <summary>As above, each command sent as it is enumerated, so a test can act on the server between commands.</summary>
        public string Run(IEnumerable<string> commands)
        {
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Selmenex.sln")))
            {
                root = Path.GetDirectoryName(root);
            }
            var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            var host = Path.Combine(root, "stubs", "AndroidHost", "bin", configuration, "net10.0", "AndroidHost.dll");
            var start = new ProcessStartInfo("dotnet", "\"" + host + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            start.Environment["HOME"] = Home;
            start.Environment["SELMENEX_SERVER"] = new Uri(Server.Urls.First()).Authority;
            foreach (var setting in Settings)
            {
                start.Environment[setting.Key] = setting.Value;
            }
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEndAsync();
                foreach (var command in commands.Append("quit"))
                {
                    process.StandardInput.Write(command + "\n");
                    process.StandardInput.Flush();
                }
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(120000), "the app did not quit");
                Assert.DoesNotContain("Unhandled exception", output.Result);
                return output.Result;
            }
        }
    }
}
