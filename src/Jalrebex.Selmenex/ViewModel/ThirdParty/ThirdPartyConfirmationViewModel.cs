/*
 * A view model for the page where a user confirms a third-party token. VerifyToken compares the
 * token the user typed with the one held in the config store. On a match it saves the token into a
 * cloned profile, runs the update check, pops the modal pages and sends "Update Hub" from the
 * parent page. The cancel command clears the stored profile data and resets the app to anonymous
 * configuration. It then either pops the titled modal pages or opens a new request page. State is
 * shared through the static App properties and through _parent, which supplies the navigation
 * stack and acts as the message sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Jalrebex.Selmenex.Core.Authentication.Controllers;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Selmenex.Manager;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Root;
using Jalrebex.Selmenex.View;
using Jalrebex.Portable.Shared;
using Xamarin.Forms;
using Jalrebex.Selmenex.Core.Controllers;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.ViewModel.ThirdParty
{
    public class ThirdPartyConfirmationViewModel : BaseValidationViewModel
    {
        #region fields
        /// <summary>
        /// Both services are resolved in the constructor; GetService returns null if a type is not
        /// registered.
        /// </summary>
        IConfigController _configController;
        IProfileManager _profileManager;
        private string _token;
        private Xamarin.Forms.Command _verifyCommand;
        private Xamarin.Forms.Command _cancelCommand;
        /// <summary>
        /// A clone of App.Profile taken at construction, so setting Token on it leaves App.Profile
        /// alone until the SaveCompleted handler replaces App.Profile.
        /// </summary>
        private Jalrebex.Selmenex.Domain.Structures.Profile _profile;
        private ThirdPartyConfirmation _parent;
        #endregion fields

        /// <summary>
        /// Raised from inside the SaveCompleted handler, after the app configuration has been
        /// rebuilt.
        /// </summary>
        public EventHandler SaveComplete;

        public ThirdPartyConfirmationViewModel(ThirdPartyConfirmation parent)
        {
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
            _profileManager = StartUp.ServiceProvider.GetService<IProfileManager>();
            _parent = parent;
            _profile = App.Profile.Clone<Selmenex.Domain.Structures.Profile>();
        }

        #region properties
        public string Token
        {
            get => _token;
            set
            {
                _token = value;
                OnPropertyChanged(nameof(Token));
            }
        }

        public Xamarin.Forms.Command VerifyTokenCommand
        {
            get
            {
                // Created on first read, and the same instance is returned on later reads.
                return _verifyCommand ?? (_verifyCommand = new Xamarin.Forms.Command(VerifyToken));
            }
        }

        public Xamarin.Forms.Command CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new Xamarin.Forms.Command(Cancel));
            }
        }
        #endregion properties

        #region Implementations
        private async void VerifyToken()
        {
            // The stored token is read before Token is checked, even when nothing has been
            // entered.
            string value = await _configController.GetValue(DbConstants.ConfigDb.Token);

            // A null or empty Token ends the method with no alert.
            if (!string.IsNullOrEmpty(Token))
            {
                // An exact, case-sensitive comparison of the two strings.
                if (value == Token)
                {
                    await App.UserDialogs.AlertAsync(Jalrebex.Selmenex.Resx.AppResources.TxtCorrectToken);
                    App.UserDialogs.ShowLoading();

                    // The steps run in this order: save the token, load the reference data, close the
                    // modal pages, hide the loading indicator, then notify listeners with "Update Hub".
                    _profile.Token = Token;
                    await SaveProfile();
                    await DependencyService.Get<IUpdateOnLoad>().CheckforUpdates();
                    await OnTokenMatchNavigateBack(); ;
                    App.UserDialogs.HideLoading();
                    MessagingCenter.Send<ThirdPartyConfirmation>(_parent, "Update Hub");
                }
                else
                {
                    await App.UserDialogs.AlertAsync(Jalrebex.Selmenex.Resx.AppResources.TxtIncorrectToken);
                }
            }
        }

        private async Task OnTokenMatchNavigateBack()
        {
            // Counts the modal pages on the parent's stack, then takes one off if a RootPage is on
            // the main page's modal stack. For example, 3 modal pages with a RootPage present give
            // 2 pops.
            var popups = _parent.Navigation.ModalStack.Count();

            var rootPages = Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.OfType<Selmenex.Root.RootPage>();

            if (rootPages.Any())
            {
                popups -= 1;
            }

            for (int i = 0; i < popups; i++)
            {
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
            }
        }

        private async Task SaveProfile()
        {
            // The handler sets App.Profile to the saved profile and rebuilds both configurations.
            // The authentication type comes from whether a user name is set.
            App.ProfileManager.SaveCompleted += (s, e) =>
            {
                App.Profile = e.Profile;
                App.CurrentApplicationConfiguration = Config.Developer.CreateApplicationSetting();
                App.ApplicationConfiguration = Config.Developer.CreateApplicationConfiguration();
                App.DataContainer.UpdateProfile(e.Profile);

                // A blank or whitespace-only user name counts as anonymous.
                if (!string.IsNullOrWhiteSpace(App.Profile.UserName))
                {
                    App.CurrentApplicationConfiguration.AppAuthenticationType = Jalrebex.Portable.Shared.AuthenticationType.Legacy;
                    App.CurrentApplicationConfiguration.ServerType = AppConfig.Environment;
                }
                else
                {
                    App.CurrentApplicationConfiguration.AppAuthenticationType = AuthenticationType.Anonymous;
                    App.CurrentApplicationConfiguration.ServerType = AppConfig.EnvironmentAnon;

                }

                // The null check skips raising the event when nothing has subscribed.
                if (SaveComplete != null)
                {
                    SaveComplete(this, new EventArgs());
                }
            };
            // The handler is attached before SaveAsync, so it is in place when the manager raises
            // SaveCompleted.
            await App.ProfileManager.SaveAsync(_profile);
        }

        private async void Cancel()
        {
            // The account is cleared before any navigation, so the pages that follow see the
            // anonymous state.
            await CancelAccount();
            await GoToTPRequest();
        }

        private async Task CancelAccount()
        {
            // Stored data is cleared first, then the profile is removed, the language is reset and
            // the configuration is rebuilt as anonymous.
            await _profileManager.ClearAllProfileDown();
            await _profileManager.ClearAllSelmenexDown();
            App.ProfileManager.Remove();
            await App.ConfigureLanguage();

            App.CurrentApplicationConfiguration = Config.Developer.CreateApplicationSetting();
            App.ApplicationConfiguration = Config.Developer.CreateApplicationConfiguration();

            App.CurrentApplicationConfiguration.AppAuthenticationType = AuthenticationType.Anonymous;
            App.CurrentApplicationConfiguration.ServerType = AppConfig.EnvironmentAnon;

            // Saves the manager's own Profile as it stands after Remove, not the clone held in
            // _profile.
            await App.ProfileManager.SaveAsync(App.ProfileManager.Profile);
        }

        private async Task GoToTPRequest()
        {
            if (Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                // Counts the titled pages on the parent's stack and adds one. Each pop also sends
                // "Update Hub". For example, 2 titled pages give 3 pops and 3 messages.
                var pageCount = this._parent.Navigation.ModalStack.Count(p => p.Title != null);

                if (pageCount > 0)
                {
                    pageCount += 1;

                    for (int i = 0; i < pageCount; i++)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();

                        MessagingCenter.Send<ThirdPartyConfirmation>(this._parent, "Update Hub");
                    }

                    return;
                }
                else
                {
                    // No titled page was found, so the request page is pushed on top of the
                    // existing modal pages.
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new ThirdPartyRequest()));
                    return;
                }
            }
            else
            {
                // No modal page is open at all, so the request page is pushed as the first one.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new ThirdPartyRequest()));
            }
        }
        #endregion Implementations
    }
}
