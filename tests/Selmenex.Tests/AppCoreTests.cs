/*
 * Tests the app's core plumbing without a UI: service URL building, data contract and JSON
 * serialization, profile storage, account matching and the application controller's start-up
 * wiring. Profile tests swap the static StartUp.ServiceProvider for one holding a fake controller
 * and put the previous provider back afterwards. The xUnit "StartUp" collection runs its tests one
 * after another, so that swap never overlaps another test in the collection. The nested fakes keep
 * their state in memory, so each test starts from a new instance and an empty store.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ApplicationDocumentDto = Jalrebex.Application.Document.ApplicationDocumentDto;
using Jalrebex.Selmenex;
using Jalrebex.Selmenex.ConnectionServices;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Authentication.Controllers;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Dto;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Selmenex.URIWrappers;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using SqliteProfile = Jalrebex.Selmenex.Domain.Sqlite.Profile;
using StructureProfile = Jalrebex.Selmenex.Domain.Structures.Profile;

namespace Selmenex.Tests
{
    [Collection("StartUp")]
    public class AppCoreTests
    {
        /// <summary>
        /// Builds the version 2 base URL for one environment from the configured protocol, server
        /// and service base, so each assertion can compare a report URL against the environment it
        /// was built for.
        /// </summary>
        private static string Base(string environment) =>
            ServiceUrls.BaseUrlV2(AppConfig.Protocol, AppConfig.ServerV2, ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, environment));

        [Fact]
        public void ReportUrlsCarryTheEnvironmentAndUser()
        {
            // The expected prefix is rebuilt by hand from the same settings, so a change in how
            // ServiceUrls joins the parts fails here.
            var root = $"{AppConfig.Protocol}://{AppConfig.ServerV2}/{AppConfig.ServiceBaseV2}";
            Assert.StartsWith($"{root}/{AppConfig.Environment}/", ServiceUrls.CloseCallAddV2(Base(AppConfig.Environment), "bob"));
            Assert.EndsWith("/bob", ServiceUrls.CloseCallAddV2(Base(AppConfig.Environment), "bob"));
            Assert.StartsWith($"{root}/{AppConfig.EnvironmentAnon}/", ServiceUrls.BestPracticeAdd(Base(AppConfig.EnvironmentAnon), ""));
            // If the two environments were equal, the StartsWith checks above could not tell a
            // signed-in URL from an anonymous one.
            Assert.NotEqual(AppConfig.Environment, AppConfig.EnvironmentAnon);
        }

        [Fact]
        public void BuildServiceUrlV2PicksTheEnvironment()
        {
            var profile = new StructureProfile();
            var root = $"{AppConfig.Protocol}://{AppConfig.ServerV2}/{AppConfig.ServiceBaseV2}";
            // True selects the anonymous environment and false the signed-in one, and both are
            // placed between the service base and the page name.
            Assert.Equal($"{root}/{AppConfig.EnvironmentAnon}/{Navigation.ServiceInfoV2}", profile.BuildServiceUrlV2(Navigation.ServiceInfoV2, true));
            Assert.Equal($"{root}/{AppConfig.Environment}/{Navigation.ServiceInfoV2}", profile.BuildServiceUrlV2(Navigation.ServiceInfoV2, false));
            // A call through a null reference gives ArgumentNullException rather than
            // NullReferenceException, so BuildServiceUrlV2 checks its own receiver.
            Assert.Throws<ArgumentNullException>(() => ((StructureProfile)null).BuildServiceUrlV2(Navigation.ServiceInfoV2, true));
        }

        [Fact]
        public void DtoBatchRoundTripsThroughDataContract()
        {
            // The second item leaves most fields unset and Location explicitly null, to show that
            // missing members survive the byte round trip as null.
            var batch = new CloseCallDtos
            {
                CloseCalls = new List<CloseCallDto>
                {
                    new CloseCallDto { CloseCallGuid = "g1", Description = "Trip hazard", Status = new DescribedEntityDto { Identity = 3, Description = "Open" } },
                    new CloseCallDto { CloseCallGuid = "g2", Location = null }
                }
            };

            var copy = DataContract.DeserializeByteArray<CloseCallDtos>(DataContract.SerializeByteArray(batch));

            Assert.Equal(2, copy.CloseCalls.Count);
            Assert.Equal("Trip hazard", copy.CloseCalls[0].Description);
            Assert.Equal(3, copy.CloseCalls[0].Status.Identity);
            Assert.Equal("g2", copy.CloseCalls[1].CloseCallGuid);
            Assert.Null(copy.CloseCalls[1].Location);
        }

        [Fact]
        public void ServerReplyIsReadFromXml()
        {
            // The token is all digits, yet it must come back as the same string and not as a
            // number.
            var xml = "<UserApprovalDto xmlns=\"http://webservice.example/dto\"><Status>pending</Status><Token>123456</Token></UserApprovalDto>";

            var reply = DataContract.DeserializeString<UserApprovalDto>(xml);

            Assert.Equal("pending", reply.Status);
            Assert.Equal("123456", reply.Token);
        }

        [Fact]
        public void JsonKeepsDateLikeTextAsText()
        {
            // The value only looks like a timestamp; the test requires it to stay a string after
            // reading and to be written back unchanged.
            var value = "{\"Date\":\"2024-05-01T10:00:00\"}".DeserializeString<Dictionary<string, object>>();

            Assert.Equal("2024-05-01T10:00:00", value["Date"]);
            Assert.Contains("\"Date\":\"2024-05-01T10:00:00\"", value.SerializeString());
        }

        [Fact]
        public void AccessTokenKeyIsTheLiteralTheUploadsRead()
        {
            // Pins the key's literal value, so renaming the constant's text breaks this test
            // before it breaks stored tokens.
            Assert.Equal("AccessToken", Keys.SecureStorage.AccessToken);
        }

        [Fact]
        public async Task ProfileStorageLoadsABlankProfileFromAnEmptyStore()
        {
            var store = new FakeProfileController();
            await WithProfileController(store, async () =>
            {
                // With nothing stored, the fake returns a new SqliteProfile, and loading it must
                // give the anonymous environment and an empty UPN.
                var profile = await new Storage().LoadProfile();

                Assert.NotNull(profile);
                Assert.Equal(AppConfig.EnvironmentAnon, profile.Service);
                Assert.Equal("", profile.UPN);
            });
        }

        [Fact]
        public async Task ProfileStorageSavesWithoutPasswordAndLoadsItBack()
        {
            var store = new FakeProfileController();
            await WithProfileController(store, async () =>
            {
                var storage = new Storage();
                // The password goes in with the profile, but neither the stored copy nor the
                // returned profile may keep it.
                var saved = await storage.SaveProfile(new StructureProfile { Id = 1, UserName = "abc", Password = "secret", Service = AppConfig.Environment });
                var loaded = await storage.LoadProfile();

                Assert.Null(store.Stored.Password);
                Assert.Null(saved.Password);
                Assert.Equal("abc", loaded.UserName);
                // The UPN is derived from the user name: "abc" becomes "ABC" followed by the
                // configured UPN domain.
                Assert.Equal("ABC" + AppConfig.UpnDomain, loaded.UPN);
                Assert.Equal(AppConfig.Environment, loaded.Service);
            });
        }

        [Theory]
        [InlineData("ABC@jalrebex.com", true)]
        [InlineData("abc", true)]
        [InlineData("xyz@jalrebex.com", false)]
        public async Task AccountIsAcceptedOnlyForTheProfileUser(string account, bool accepted)
        {
            // The fake profile user is "abc". The same name in another case with a domain, or on
            // its own, is accepted; a different name with the same domain is refused.
            var controller = new AccountValidationController(new FakeProfileManager("abc"));

            Assert.Equal(accepted, await controller.ValidateUserAccount(account));
        }

        [Fact]
        public void StartLoadsTheDocumentConnectionFromTheDataContainer()
        {
            var container = new DataContainer(new StructureProfile());
            var provider = new ServiceCollection()
                .AddSingleton<IDataContainer>(container)
                .AddSingleton<IConnection<ApplicationDocumentDto>, ApplicationDocumentConnection>()
                .BuildServiceProvider();
            // Before Start runs, the connection has nothing loaded.
            var connection = provider.GetService<IConnection<ApplicationDocumentDto>>();
            Assert.Null(connection.GetConnection());

            // After Start, the connection must hold the very document instance kept by the data
            // container, not a copy.
            new SelmenexApplicationController(provider, container, null).Start();

            Assert.Same(container.ApplicationDocument, connection.GetConnection());
        }

        /// <summary>
        /// Replaces the static provider with one whose only service is the given controller, runs
        /// the test, and restores the previous provider in finally, even when an assertion throws.
        /// </summary>
        private static async Task WithProfileController(IProfileController controller, Func<Task> test)
        {
            var previous = StartUp.ServiceProvider;
            StartUp.ServiceProvider = new ServiceCollection().AddSingleton(controller).BuildServiceProvider();
            try
            {
                await test();
            }
            finally
            {
                StartUp.ServiceProvider = previous;
            }
        }

        /// <summary>
        /// Exposes ProfileStorage's Load and Save to the tests.
        /// </summary>
        private class Storage : ProfileStorage
        {
            public Task<StructureProfile> LoadProfile() => Load();

            public Task<StructureProfile> SaveProfile(StructureProfile profile) => Save(profile);
        }

        /// <summary>
        /// Keeps the last saved profile by reference, so a test can check exactly what Save was
        /// given.
        /// </summary>
        private class FakeProfileController : IProfileController
        {
            public SqliteProfile Stored { get; private set; }

            public Task<SqliteProfile> Get() => Task.FromResult(Stored ?? new SqliteProfile());

            public Task Save(SqliteProfile item)
            {
                Stored = item;
                return Task.CompletedTask;
            }

            public Task ClearDown()
            {
                Stored = null;
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Reports a fixed user name; IsAccountMatch compares it to the whole input, ignoring case
        /// only.
        /// </summary>
        private class FakeProfileManager : IProfileManager
        {
            private readonly string _userName;

            public FakeProfileManager(string userName)
            {
                _userName = userName;
            }

            public Task ClearAllSelmenexDown() => Task.CompletedTask;

            public Task ClearAllProfileDown() => Task.CompletedTask;

            public Task<StructureProfile> GetProfile() => Task.FromResult(new StructureProfile { UserName = _userName });

            public Task<bool> HasSyncOutstanding() => Task.FromResult(false);

            public bool IsAccountMatch(string newUsername) => string.Equals(_userName, newUsername, StringComparison.OrdinalIgnoreCase);
        }
    }
}
