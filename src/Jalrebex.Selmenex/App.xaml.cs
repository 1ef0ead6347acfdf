/*
 * Boots the Xamarin.Forms app. The constructor wires localization and starts an unawaited
 * initialization that refreshes the stored databases from the installed copies, configures
 * services, then loads the profile. When the profile manager raises LoadCompleted, the handler
 * stores the profile in shared static state, passes it to the data container, builds fresh
 * configuration objects and shows the root page. Static helpers set the UI culture from the config
 * store, and clear an account by wiping stored data and the profile before returning navigation to
 * the profile check page. Most fields are public statics that act as global app state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Jalrebex.Selmenex.Config;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Data;
using Jalrebex.Selmenex.Manager;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Root;
using Jalrebex.Portable.Shared;
using Jalrebex.Portable.Shared.UserCredentials;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Jalrebex.Selmenex
{
    public partial class App : Xamarin.Forms.Application
    {
        private static ProfileDatabase _profileDb;
        public static RootPage homeView;
        public static bool NoticeDisplayed;
        public static IUserDialogs UserDialogs;
        public static bool IsRunningTest;
        public static bool IsFirstLoad;
        public static IUserCredentials UserCredentials { get; set; }
        public static IApplicationConfiguration ApplicationConfiguration { get; set; }
        public static IApplicationConfigurationSetting CurrentApplicationConfiguration { get; set; }
        public static ProfileManager ProfileManager;
        public static object ParentWindow { get; set; }
        public static IDataContainer DataContainer;
        public static DataContainerManager DataContainerManager;
        public static string AppVersion;

        private static Domain.Structures.Profile _profile;
        public static Domain.Structures.Profile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        private static Jalrebex.Selmenex.Core.Controllers.IConfigController _configController;
        private static Jalrebex.Selmenex.Core.Authentication.Controllers.IProfileManager _profileOrchestrator;
        public App()
        {
            InitializeComponent();
            UserDialogs = Acr.UserDialogs.UserDialogs.Instance;

            // Keeps the AppResources culture in step with the localization manager whenever it
            // raises a property change, such as when ConfigureLanguage assigns CurrentCulture.
            LocalizationResourceManager.Current.PropertyChanged += (sender, e) =>
            {
                AppResources.Culture = LocalizationResourceManager.Current.CurrentCulture;
            };

            // Points the localization manager at the app's resource set, so localized lookups
            // resolve from AppResources.
            LocalizationResourceManager.Current.Init(AppResources.ResourceManager);

            var circle = new FFImageLoading.Transformations.CircleTransformation();
            Init();
        }

        /// <summary>
        /// The constructor calls this without awaiting it and every exception in the try block is
        /// tracked, so MainPage is only set if LoadCompleted fires.
        /// </summary>
        private async void Init()
        {
            try
            {
                //overwrite any existing stored db with db from release
                await DependencyService.Get<DependancyInterfaces.IDataStorage>()
                    .UpdateStoredFromInstalled(BuildStaticList());

                // Must run before anything reads StartUp.ServiceProvider, as the LoadCompleted
                // handler and the resolve after the try block do.
                StartUp.Configure();

                // First open the profile, read-in the user info from it.  Then (within)
                // the event handler for the load-completed query and then set up the page.
                ProfileManager = ProfileManager.Create();

                // The handler is attached before LoadAsync is called, so the completion event
                // cannot be missed.
                ProfileManager.LoadCompleted += async (s, p) =>
                {
                    Profile = p.Profile;

                    // Keeps the resolved container in the static field that ConfigureLanguage and
                    // other static callers read.
                    DataContainer = StartUp.ServiceProvider.GetService<IDataContainer>();
                    // Created at start-up before any profile was loaded.
                    DataContainer.UpdateProfile(Profile);

                    // Both configuration objects are rebuilt from the Developer defaults on every
                    // load, using the same calls ClearAccount uses to reset settings.
                    CurrentApplicationConfiguration = Config.Developer.CreateApplicationSetting();

                    ApplicationConfiguration = Config.Developer.CreateApplicationConfiguration();

                    if (p.Profile.Valid)
                    {
                        // A valid profile whose email address is null, empty or whitespace gets
                        // Active Directory sign-in; any other email address selects
                        // self-registered ADFS.
                        CurrentApplicationConfiguration.AppAuthenticationType = string.IsNullOrWhiteSpace(p.Profile
                            .EmailAddress)
                            ? AuthenticationType.ActiveDirectory
                            : AuthenticationType.AdfsSelfRegistered;

                        // The root page is shown whether or not the profile is valid; only the
                        // authentication type set above differs.
                        MainPage = Root;
                    }
                    else
                    {
                        MainPage = Root;
                    }
                };

                // Loading raises LoadCompleted, which runs the handler above; an exception thrown
                // here is caught and tracked below.
                await ProfileManager.LoadAsync();
            }
            catch (Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
            }

            // ClearAccount uses this field, so account clearing needs Init to have reached this
            // line.
            _profileOrchestrator = StartUp.ServiceProvider.GetService<Core.Authentication.Controllers.IProfileManager>();
        }

        /// <summary>
        /// Picks the UI culture. A stored language wins if it is supported; "-1" is read as nothing
        /// stored, in which case the current culture is kept. Either result falls back to en-GB if
        /// unsupported. For example, a stored, supported "fr-FR" gives fr-FR, while "-1" with an
        /// unsupported device culture gives en-GB. Needs DataContainer, which is set in
        /// LoadCompleted.
        /// </summary>
        public static async Task ConfigureLanguage()
        {
            _configController = StartUp.ServiceProvider.GetService<Core.Controllers.IConfigController>();

            //check if value stored in db
            var language = await _configController.GetValue(DbConstants.ConfigDb.DefaultLanguage);

            //get current culture info
            var culture = LocalizationResourceManager.Current.CurrentCulture;

            if (language != "-1" && DataContainer.IsLanguageSupported(language))
            {
                culture = CultureInfo.GetCultureInfo(language);
            }

            // Default Language to en (GB) if localization not supported
            if (DataContainer.IsLanguageNotSupported(culture.Name))
            {
                culture = CultureInfo.GetCultureInfo("en-GB");
            }

            //set
            LocalizationResourceManager.Current.CurrentCulture = culture;

            // Set Culture for Controllers / Services
            DataContainer.AppCulture = culture.CompareInfo.Name;

            // Writing the chosen name back means later calls take the stored-language branch with
            // this culture.
            await _configController.SetValue(DbConstants.ConfigDb.DefaultLanguage, culture.Name);

            //get the time zone so that it can stored
            string currentTimezone = DependencyService.Get<DependancyInterfaces.ILocalizeTimezone>().GetTimeZone();

            //store it in the database
            await _configController.SetValue(DbConstants.ConfigDb.DefaultLocale, currentTimezone);

            // A default company is added only when none is stored, so repeated calls leave an
            // existing value alone.
            if (await _configController.GetValue(DbConstants.ConfigDb.DefaultCompany) == "-1")
            {
                await _configController.Add(DbConstants.ConfigDb.DefaultCompany, "Jalrebex Rail UK");
            }
        }

        /// <summary>
        /// Creates a single RootPage the first time it is read and returns the same instance
        /// afterwards.
        /// </summary>
        public static Page Root => homeView ?? (homeView = new RootPage());
        protected override void OnStart()
        {
            // Handle when your app starts

            if (VersionTracking.IsFirstLaunchEver)
            {
                // Only on the very first launch ever is any leftover access token removed from
                // secure storage.
                SecureStorage.Remove(Keys.SecureStorage.AccessToken);
            }

            // Starts App Center analytics and crash reporting, with the app secrets for both
            // platforms given in one string.
            AppCenter.Start("android=<app-center-android-secret>;" +
                            "ios=<app-center-ios-secret>;",
                typeof(Analytics), typeof(Crashes));
        }
        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }
        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        public static ProfileDatabase ProfileDB
        {
            get
            {
                // Creates the profile database on first read and reuses that instance afterwards.
                if (_profileDb == null) { _profileDb = new ProfileDatabase(); }

                return _profileDb;
            }
        }

        /// <summary>
        /// Navigation to the profile check starts only after the account reset has fully completed.
        /// </summary>
        public static async Task ClearDownAccount()
        {
            await ClearAccount();

            await GoToPreProfile();
        }

        /// <summary>
        /// Steps run in order: the user dismisses an alert, both stored data sets are cleared, the
        /// profile is removed, the culture is chosen again, and the profile is set to the anonymous
        /// environment. Settings are then rebuilt and the profile is saved. Relies on Init having
        /// set ProfileManager and _profileOrchestrator.
        /// </summary>
        static async Task ClearAccount()
        {
            await UserDialogs.AlertAsync(AppResources.TxtClearDownAccount, AppResources.TxtSystemInformation, AppResources.TxtOk);

            await _profileOrchestrator.ClearAllSelmenexDown();

            await _profileOrchestrator.ClearAllProfileDown();

            ProfileManager.Remove();

            //get culture langauge back
            await ConfigureLanguage();

            Profile.Service = AppConfig.EnvironmentAnon;

            //empty current setttings...
            CurrentApplicationConfiguration = Config.Developer.CreateApplicationSetting();

            ApplicationConfiguration = Config.Developer.CreateApplicationConfiguration();

            await ProfileManager.SaveAsync(ProfileManager.Profile);
        }

        static async Task GoToPreProfile()
        {
            // Every modal page is popped one at a time, so the profile check page ends up as the
            // only modal page; with an empty stack it is pushed directly.
            if (Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                while (Current.MainPage.Navigation.ModalStack.Count > 0)
                    await Current.MainPage.Navigation.PopModalAsync();

                await Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new View.PreProfileCheck()), true);
            }
            else
            {
                await Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new View.PreProfileCheck()), true);
            }
        }

        /// <summary>
        /// Returns the fixed list of database file names that Init passes to
        /// UpdateStoredFromInstalled; a new bundled database needs its file name added here.
        /// </summary>
        private IEnumerable<string> BuildStaticList()
        {
            var tableName = new List<string>();

            tableName.Add("Profile1.db");
            tableName.Add("CloseCalls4.db");
            tableName.Add("Config.db");
            tableName.Add("SafetyConversations2.db");
            tableName.Add("DustAssessments2.db");
            tableName.Add("SafetyInspections2.db");
            tableName.Add("BestPractice4.db");
            tableName.Add("VehicleInspections1.db");
            tableName.Add("Innovation1.db");
            tableName.Add("SafetyBrief3.db");
            tableName.Add("StarterBrief2.db");
            tableName.Add("SafetyExchange2.db");

            return tableName;
        }
    }
}
