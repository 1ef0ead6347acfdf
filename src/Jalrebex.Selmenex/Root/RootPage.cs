/*
 * The application shell: a master-detail page with the menu as master and the dashboard as detail.
 * The constructor blocks on language setup and on reading the stored token. It then may push one
 * modal: the intro carousel for an invalid profile, a third-party confirmation or request page for
 * a profile with an email address, or a pre-profile check. Selecting a menu item builds its target
 * page by reflection and swaps the detail.
 */
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Pages.Home;
using Jalrebex.Selmenex.View;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using Jalrebex.Selmenex.Domain.Model;

namespace Jalrebex.Selmenex.Root
{
    public class RootPage : MasterDetailPage
    {
        MenuPage menuPage;
        bool _profileIsValid;
        private IConfigController _configController;

        public RootPage()
        {
            FlowDirection = Device.FlowDirection;
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();

            // Language setup is waited for, so the pages below are built in the configured language.
            Task.Run(async () =>
            {
                await App.ConfigureLanguage();
            }).Wait();

            var displayPage = new DashboardView();
            menuPage = new MenuPage();
            // Clearing SelectedItem in NavigateTo raises this event again with null, which
            // NavigateTo ignores.
            menuPage.Menu.ItemSelected += (sender, e) => NavigateTo(e.SelectedItem as MenuItem);

            Master = menuPage;
            Detail = new NavigationPage(displayPage);
            // A stored flag with a default of false, used only by the last branch below.
            _profileIsValid = Preferences.Get(Keys.ValidProfile, false);

            if (!App.Profile.Valid)
            {
                Navigation.PushModalAsync(new NavigationPage(new IntroCarouselView()));
            }
            else if (!string.IsNullOrWhiteSpace(App.Profile.EmailAddress))
            {
                App.CurrentApplicationConfiguration.AppAuthenticationType = Portable.Shared.AuthenticationType.SELMENEXAuthorizationController;
                
                var currentToken = GetToken().Result;
                // "-1" means no stored token. A stored token that differs from the profile's asks
                // for confirmation, a missing one asks for a new request, and a match pushes
                // nothing.
                if (currentToken != "-1")
                {
                    if (currentToken != App.Profile.Token)
                    {
                        Navigation.PushModalAsync(new NavigationPage(new ThirdPartyConfirmation()));
                    }
                }
                else
                {
                    Navigation.PushModalAsync(new NavigationPage(new ThirdPartyRequest()));

                }
            }
            else if (!_profileIsValid)
            {
                Navigation.PushModalAsync(new NavigationPage(new PreProfileCheck()));
            }
        }

        public async Task<string> GetToken()
        {
            return await Task.Run(() =>
            {
                return _configController.GetValue(DbConstants.ConfigDb.Token);
            }).ConfigureAwait(false);
        }

        public void NavigateToModal(string view)
        {

            if (view == "tpp")
            {
                Navigation.PushModalAsync(new NavigationPage(new ThirdPartyProfile()));
            }

        }

        public void NavigateTo(MenuItem menu)
        {
            if (menu == null)
                return;

            // The profile entry always opens the Settings view, whatever its target was, and this
            // rewrites the item itself.
            if (menu.Title == MenuConfigItems.Profile)
            {
                menu.TargetType = typeof(View.Settings);
            }

            // The target type must be a Page with a public parameterless constructor, or this
            // throws.
            var displayPage = (Page)Activator.CreateInstance(menu.TargetType);
            Device.BeginInvokeOnMainThread(() =>
            {
                Detail = new NavigationPage(displayPage);
            });

            menuPage.Menu.SelectedItem = null;
            // Closes the menu on phones and leaves it shown on every other idiom.
            IsPresented = Device.Idiom != TargetIdiom.Phone;
        }
    }
}
