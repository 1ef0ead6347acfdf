/*
 * Home dashboard page. Each time it appears, it shows a loading indicator, builds a fresh view
 * model and menu list, and labels the environment. It hides tiles according to the default
 * language and company read through the config controller. For a valid profile it checks for
 * updates and fills the tile captions, then shows a safety notice once, guarded by the shared
 * App.NoticeDisplayed flag. A tile tap finds its entry in the menu list by system title and hands
 * it to App.homeView.NavigateTo. "Update Hub" messages from two sender types call Refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Root;
using Jalrebex.Selmenex.ViewModel.Home;
using Jalrebex.Selmenex.ViewModel.Divisions;
using Jalrebex.Selmenex.ViewModel.LifeSavingRules;
using Jalrebex.Selmenex.View;
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.View.CloseCalls;
using Jalrebex.Selmenex.View.DustAssessment;
using Jalrebex.Selmenex.View.SafetyConversation;
using Jalrebex.Selmenex.View.Divisions;
using Jalrebex.Selmenex.View.LifeSavingRules;
using MenuItem = Jalrebex.Selmenex.Root.MenuItem;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.Pages.Home
{
    public partial class DashboardView : ContentPage
    {
        /// <summary>
        /// Built in Configure, so a tile tap that arrives before the page first appears finds no
        /// list and throws from First.
        /// </summary>
        List<MenuItem> data;
        /// <summary>
        /// Resolved once from the service provider in the constructor and used by Configure.
        /// </summary>
        private IConfigController _configController;

        public List<NewsItem> NewsItems { get; set; }

        public DashboardView()
        {
            InitializeComponent();
            // Uses the device's layout direction, so right-to-left locales mirror the page.
            this.FlowDirection = Device.FlowDirection;
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
            // On iOS, pages pushed from here show a back button with no title text.
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
                NavigationPage.SetBackButtonTitle(this, "");
        }


        /// <summary>
        /// Recreated by Configure on every appearance and bound as the page's binding context;
        /// OnAppearing runs the update check on it.
        /// </summary>
        ViewModel.Home.DashboardViewModel _viewModel;
        

        /// <summary>
        /// Runs on every appearance, so the view model and the menu list are rebuilt each time the
        /// page shows.
        /// </summary>
        private async Task Configure()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            _viewModel = new DashboardViewModel();
            BindingContext = _viewModel;
            data = new MenuListData();
            var env = AppConfig.Environment;
            LblEnvironment.Text = env.ToUpper();
            // The comparison is exact and case-sensitive, so any value except "Live", including
            // "live", turns the label orange.
            if (env != "Live")
                LblEnvironment.TextColor = Color.DarkOrange;
            string defaultLocale = await _configController.GetValue(DbConstants.ConfigDb.DefaultLanguage);
            // Tiles are only hidden here and nothing in this page makes them visible again:
            // "nl-NL" hides both inspection tiles, while "ro-RO" and "ar-EG" hide only the safety
            // inspection tile.
            if (defaultLocale == "nl-NL")
            {
                imgSi.IsVisible = false;
                imgVi.IsVisible = false;
                lblVI.IsVisible = false;
                lblSI.IsVisible = false;
            }

            if (defaultLocale == "ro-RO" || defaultLocale == "ar-EG")
            {
                imgSi.IsVisible = false;
                lblSI.IsVisible = false;
            }
            string defaultCompany = await _configController.GetValue(DbConstants.ConfigDb.DefaultCompany);
            // The starter and safety brief tiles stay only when the company equals one of the two
            // default constants; any other value, null included, hides them.
            if (defaultCompany != DbConstants.Defaults.Company && defaultCompany != DbConstants.Defaults.France)
            {
                imgStarter.IsVisible = false;
                imgSb.IsVisible = false;
                lblStarter.IsVisible = false;
                lblSb.IsVisible = false;
            }
        }


        private void SetupCarouselItems()
        {
            NewsItems = new List<NewsItem>
            {
                new NewsItem
                {
                    Subtitle = "News Flash", Text =
                        "New anniversary edition update available, be prepared for the new shiney features interface"
                },
                new NewsItem
                {
                    Subtitle = "SELMENEX is growing up",
                    Text = "Set your own defaults to save your time!"
                },
                new NewsItem
                {
                    Subtitle = "New Feature",
                    Text = "Vehicle Inspections - stay safe on the road."
                }
            };
        }

        /// <summary>
        /// Configure has to finish first, because the update check below uses the view model it
        /// creates.
        /// </summary>
        protected override async void OnAppearing()
        {

            // The indicator covers configuration and the update check, and it is hidden only at
            // the end of this method.
            App.UserDialogs.ShowLoading(message: null); 
            await Configure();

            // The subscriptions are made on every appearance; an "Update Hub" message from either
            // sender type calls Refresh.
            MessagingCenter.Subscribe<ThirdPartyConfirmation>(this, "Update Hub",
                (sender) => { this.Refresh();  });
            MessagingCenter.Subscribe<UserSyncControl>(this, "Update Hub",
                (sender) => { this.Refresh(); });

            // For an invalid profile, the update check and caption fill are skipped, so the tiles
            // keep whatever text they already had.
            if (App.Profile.Valid)
            {
                await _viewModel.CheckForUpdates();
                await OnLoad();
            }

            // For example, version "2.1" with build "45" gives "2.1(45)", which is stored on App
            // and shown after the localized prefix.
            var appVersion = AppInfo.VersionString + "(" + AppInfo.BuildString + ")";
            App.AppVersion = appVersion;
            LblAppVersion.Text = AppResources.TxtAppVersion + ": " + appVersion;
            App.UserDialogs.HideLoading();
        }
         

        /// <summary>
        /// Sets the captions from the current resource culture, then shows the notice unless it has
        /// already been shown.
        /// </summary>
        async Task OnLoad()
        { 
                    lblSELMENEX.Text = AppResources.LblCallActionReportLearn;
                    lblCC.Text = AppResources.TxtCloseCalls;
                    lblBP.Text = AppResources.TxtBestPractices;
                    lblSb.Text = AppResources.TxtSafetyBriefs;
                    lblSC.Text = AppResources.TxtSafetyConversations;
                    lblSI.Text = AppResources.TxtSafetyInspections;
                    lblStarter.Text = AppResources.TxtStarterBriefs;
                    lblVI.Text = AppResources.TxtVehicleInspections;
                    lblIN.Text = AppResources.TxtInnovationIdea;

                    if (App.NoticeDisplayed)
                        return;
                    // The flag is set before the alert is awaited, so a second call made while the
                    // alert is open returns early instead of showing another.
                    App.NoticeDisplayed = true;
                    await DisplayAlert(AppResources.TxtSafetyNotice, AppResources.TxtSafetyNote, AppResources.TxtOk);
             
        }

        /// <summary>
        /// Shows the notice first and reloads captions only afterwards. Once App.NoticeDisplayed is
        /// set, it returns at once without reloading the captions.
        /// </summary>
        private async void Refresh()
        {
            if (App.NoticeDisplayed)
                return;
            App.NoticeDisplayed = true;
            await DisplayAlert(AppResources.TxtSafetyNotice, AppResources.TxtSafetyNote, AppResources.TxtOk);
            if (App.Profile.Valid)
            {
                await OnLoad();
            }
        }

        /// <summary>
        /// Calls the base handler but returns true, so the hardware back button does not pop or
        /// close this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            return true;
        }

        /// <summary>
        /// Maps a menu number to a page wrapped in a NavigationPage. 3 and 7 both give the close
        /// calls list, 4 and 5 both give the profile page, and any number outside 1 to 8 throws
        /// NotImplementedException. Case 1 also passes a new menu entry to App.homeView.NavigateTo
        /// before returning.
        /// </summary>
        public static Page NavigatePage(int item)
        {
            switch (item)
            {
                case 1:
                    App.homeView.NavigateTo(new MenuItem());
                    var viewModel = new LifeSavingRulesListViewModel();
                    return new NavigationPage(new LifeSavingRulesListView());
                case 2:
                    return new NavigationPage(new DustAssessmentListView());
                case 3:
                    return new NavigationPage(new CloseCallsListView());
                case 4:
                    return new NavigationPage(new View.Profile());
                case 5:
                    return new NavigationPage(new View.Profile());
                case 6:
                    var model = new DivisionsListViewModel();
                    return new NavigationPage(new DivisionsListView());
                case 7:
                    return new NavigationPage(new CloseCallsListView());
                case 8:
                    return (new NavigationPage(new SafetyConversationsListView()));
                default:
                    throw new NotImplementedException($"Unknown menu option: {item}");
            }
        }

        /// <summary>
        /// Each tile handler picks the menu entry whose SystemTitle matches its tile; First throws
        /// if the list has no such entry.
        /// </summary>
        private void TapGestureRecognizerLifesavingRules_OnTapped(object sender, EventArgs e)
        {
            App.homeView.NavigateTo(data.First(p => p.SystemTitle == MenuConfigItems.LifesavingRules));
        }

        private void TapGestureRecognizerProfile_OnTapped(object sender, EventArgs e)
        {
            App.homeView.NavigateTo(data.First(p => p.SystemTitle == MenuConfigItems.Profile));
        }

        private void TapGestureRecognizerCloseCalls_OnTapped(object sender, EventArgs e)
        {
            App.homeView.NavigateTo(data.First(p => p.SystemTitle == MenuConfigItems.CloseCalls));
        }

        private async void TapGestureRecognizerSafetyConvos_OnTapped(object sender, EventArgs e)
        {
            // Awaited on the UI thread, so NavigateTo runs there.
            // The two companies here are matched by literal names, not by the defaults
            // constants used in Configure.
            var companyUorF = await IsDefaultCompanyUkorFrance();
            // A match opens safety exchanges; any other company, null included, opens safety
            // conversations.
            if (companyUorF == true)
            {
                App.homeView.NavigateTo(
                    data.First(p => p.SystemTitle == MenuConfigItems.SafetyExchanges));
            }
            else
            {
                App.homeView.NavigateTo(
                    data.First(p => p.SystemTitle == MenuConfigItems.SafetyConversations));
            }
        }

        private void TapGestureRecognizerInno_OnTapped(object sender, EventArgs e)
        {
            App.homeView.NavigateTo(data.First(p => p.SystemTitle == MenuConfigItems.Innovations));
        }

        private void TapGestureRecognizerDust_OnTapped(object sender, EventArgs e)
        {
            App.homeView.NavigateTo(data.First(p => p.SystemTitle == MenuConfigItems.DustAssessments));

        }

        private void TapGestureRecognizerInsp_OnTapped(object sender, EventArgs e)
        {
            App.homeView.NavigateTo(data.First(p => p.SystemTitle == MenuConfigItems.SafetyInspections));
        }

        private void TapGestureRecognizerBp_OnTapped(object sender, EventArgs e)
        {
            App.homeView.NavigateTo(data.First(p => p.SystemTitle == MenuConfigItems.BestPractices));

        }

        private void TapGestureRecognizerVI_OnTapped(object sender, EventArgs e)
        {
            App.homeView.NavigateTo(data.First(p => p.SystemTitle == MenuConfigItems.VehicleInspections));
        }

        private void TapGestureRecognizerStarter_OnTapped(object sender, EventArgs e)
        {
            App.homeView.NavigateTo(data.First(p => p.SystemTitle == MenuConfigItems.StarterBriefs));
        }

        private void TapGestureRecognizerSb_OnTapped(object sender, EventArgs e)
        {
            App.homeView.NavigateTo(data.First(p => p.SystemTitle == MenuConfigItems.SafetyBriefs));
        }

        /// <summary>
        /// Reads the default company through a freshly resolved config controller and compares it
        /// exactly and case-sensitively.
        /// </summary>
        private async Task<Boolean> IsDefaultCompanyUkorFrance()
        {
            var configController = StartUp.ServiceProvider.GetService<IConfigController>();
            string defaultCompany = await configController.GetValue(DbConstants.ConfigDb.DefaultCompany);
            if (defaultCompany == "Jalrebex Rail UK" || defaultCompany == "Jalrebex Rail France")
                return true;
            return false;
        }
    }

    /// <summary>
    /// Carousel entry; SetupCarouselItems fills only Subtitle and Text.
    /// </summary>
    public class NewsItem
    {
        public string ImageUrl { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Text { get; set; }
    }
}
