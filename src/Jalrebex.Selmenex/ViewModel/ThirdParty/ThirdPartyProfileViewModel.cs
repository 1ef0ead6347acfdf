/*
 * A view model for the third-party profile page. It shows the email, contact number, company and
 * full name copied from a clone of App.Profile. Configure must be awaited separately to fill
 * Language from the config store. The cancel command asks the user to confirm, then clears the
 * stored data, resets the app to anonymous configuration and saves. After that it either pops the
 * titled modal pages or opens the pre-profile check page. The loading indicator covers the whole
 * cancel, and any exception is tracked and then swallowed.
 */
using Acr.UserDialogs;
using Jalrebex.Selmenex.Core.Authentication.Controllers;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Root;
using Jalrebex.Selmenex.View;
using Jalrebex.Portable.Shared;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.ThirdParty
{
    public class ThirdPartyProfileViewModel : BaseValidationViewModel
    {
        #region fields
        private string _emailAddress;
        private string _contactNumber;
        private string _language;
        private string _company;
        private string _fullName;
        /// <summary>
        /// A clone taken at construction and only read to fill the display properties.
        /// </summary>
        private Jalrebex.Selmenex.Domain.Structures.Profile _profile;
        /// <summary>
        /// The owning page's navigation, used only to count titled pages; the pops themselves go
        /// through the main page's navigation.
        /// </summary>
        private INavigation _navigation;
        private Command _cancelCommand;
        private readonly IConfigController _configController;
        private readonly IProfileManager _profileManager;
        #endregion fields

        public ThirdPartyProfileViewModel(INavigation nav)
        {
            _navigation = nav;
            _profile = App.Profile.Clone<Selmenex.Domain.Structures.Profile>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
            _profileManager = StartUp.ServiceProvider.GetService<IProfileManager>();

            EmailAddress = _profile.EmailAddress;
            ContactNumber = _profile.ContactNumber;
            Company = _profile.Company;
            // Interpolation turns a null part into an empty string, so a first name of "Ann" with
            // no last name gives "Ann ".
            FullName = $"{_profile.FirstName} {_profile.LastName}";
        }

        #region Properties
        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                _emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        public string ContactNumber
        {
            get => _contactNumber;
            set
            {
                _contactNumber = value;
                OnPropertyChanged(nameof(ContactNumber));
            }
        }

        public string Language
        {
            get => _language;
            set
            {
                _language = value;
                OnPropertyChanged(nameof(Language));
            }
        }

        public string Company
        {
            get => _company;
            set
            {
                _company = value;
                OnPropertyChanged(nameof(Company));
            }
        }

        public string FullName
        {
            get => _fullName;
            set
            {
                _fullName = value;
                OnPropertyChanged(nameof(FullName));
            }
        }

        public Command CancelCommand
        {
            get
            {
                // Created on first read, and the same instance is returned afterwards.
                return _cancelCommand ?? (_cancelCommand = new Command(CancelAccount));
            }
        }
        #endregion properties

        #region implementation

        public async Task Configure()
        {
            // Language is set only here, so it stays null until Configure has completed.
            Language = await _configController.GetValue(DbConstants.ConfigDb.DefaultLanguage);
        }

        private async void CancelAccount()
        {
            // The removal text and the continue question are separated by a blank line.
            var cancelRecords = AppResources.TxtRemoveAllDetails + System.Environment.NewLine + System.Environment.NewLine + AppResources.TxtConfirmRemoveAccountContinue;

            var confirm = await App.UserDialogs.ConfirmAsync(cancelRecords, AppResources.TxtConfirmRemoveAccount, AppResources.TxtYes, AppResources.TxtNo);
            // Answering no leaves everything as it is.
            if (confirm)
            {
                App.UserDialogs.ShowLoading();

                try
                {
                    // Navigation waits for Cancel to finish. If Cancel throws, navigation is
                    // skipped and the error is only tracked.
                    await Cancel();
                    await GoToPreProfile();
                }
                catch (Exception e)
                {
                    AppCentreAnalytics.Error.Track(e);
                }
                finally
                {
                    // In finally, so the loading indicator is hidden on success and on failure
                    // alike.
                    App.UserDialogs.HideLoading();
                }
            };
        }

        private async Task Cancel()
        {
            await _profileManager.ClearAllProfileDown();
            await _profileManager.ClearAllSelmenexDown();
            App.ProfileManager.Remove();
            await App.ConfigureLanguage();
            // Sets Service on whatever App.Profile holds once Remove has run, before the
            // configuration is rebuilt.
            App.Profile.Service = AppConfig.EnvironmentAnon;

            App.CurrentApplicationConfiguration = Config.Developer.CreateApplicationSetting();
            App.ApplicationConfiguration = Config.Developer.CreateApplicationConfiguration();

            App.CurrentApplicationConfiguration.AppAuthenticationType = AuthenticationType.Anonymous;
            App.CurrentApplicationConfiguration.ServerType = AppConfig.EnvironmentAnon;

            // Saves the manager's own Profile after Remove, not the _profile clone.
            await App.ProfileManager.SaveAsync(App.ProfileManager.Profile);
        }

        private async Task GoToPreProfile()
        {
            if (Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                // Only modal pages with a title are counted, plus one, but never more than the
                // stack holds. For example, 1 titled page of 2 gives 2 pops.
                var pageCount = _navigation.ModalStack.Count(p => p.Title != null);

                if (pageCount > 0)
                {
                    pageCount = Math.Min(pageCount + 1, Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Count);

                    // Pops come from the main page's modal stack, while the count was taken from
                    // _navigation.
                    for (int i = 0; i < pageCount; i++)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
                    }

                    return;
                }
                else
                {
                    // No titled page was found, so the pre-profile check page is pushed on top of
                    // the open modal pages.
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new PreProfileCheck()));
                    return;
                }
            }
            else
            {
                // No modal page is open, so the pre-profile check page becomes the first one.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new PreProfileCheck()));
            }
        }
        #endregion
    }
}
