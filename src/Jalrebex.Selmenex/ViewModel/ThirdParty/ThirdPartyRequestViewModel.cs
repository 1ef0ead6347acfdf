/*
 * Backs a form where a user enters name, company, contact number, email and preferred language and
 * submits a request. The constructor resolves services and takes a clone of App.Profile to edit.
 * Configure must then be called to copy the clone's values into the bound properties, build the
 * language list and select the stored default language. SaveThirdParty validates the form, writes
 * the values into the clone, saves it through App.ProfileManager and, after confirmation, stores
 * the language and opens the request page. CancelThirdParty clears stored profile data, resets the
 * app to anonymous configuration and opens the pre-profile page.
 */
namespace Jalrebex.Selmenex.ViewModel.ThirdParty
{
    using Application = Xamarin.Forms.Application;
    #region

    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using Jalrebex.Selmenex.Core.Authentication.Controllers;
    using Jalrebex.Selmenex.Core.Constants;
    using Jalrebex.Selmenex.Core.Controllers;
    using Jalrebex.Selmenex.Domain.Structures;
    using Jalrebex.Selmenex.Extensions;
    using Jalrebex.Selmenex.Manager;
    using Jalrebex.Selmenex.Resx;
    using Jalrebex.Selmenex.View;
    using Jalrebex.Selmenex.View.Feedback;
    using Jalrebex.Portable.Shared;

    using Microsoft.Extensions.DependencyInjection;

    using Xamarin.Forms;

    #endregion

    public class ThirdPartyRequestViewModel : BaseValidationViewModel
    {
        #region Fields

        private Command _cancelCommand;

        private IConfigController _configController;

        private string _company;

        private string _contactNumber;

        private string _emailAddress;

        private string _emailTrim;

        private string _firstName;

        private List<string> _langOptions;

        private string _lastName;

        private IProfileManager _profileManager;

        private Domain.Structures.Profile _profile;

        private string _selectedLang;

        private Command _saveCommand;

        #endregion

        #region Constructors and Destructors

        public ThirdPartyRequestViewModel()
        {
            _profileManager = StartUp.ServiceProvider.GetService<IProfileManager>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
            LangOptions = new List<string>();
            // Edits go into this clone. App.Profile is replaced only when the SaveCompleted
            // handler registered in SaveProfile runs.
            _profile = App.Profile.Clone();
            _emailTrim = string.Empty;

            // The backing fields are still null here, so these assignments only raise
            // PropertyChanged with null. The real values arrive through Configure and
            // LoadDataAsync.
            FirstName = _firstName;
            LastName = _lastName;
            Company = _company;
            ContactNumber = _contactNumber;
            EmailAddress = _emailAddress;           
        }

        #endregion

        #region Public Properties

        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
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

        public string ContactNumber
        {
            get => _contactNumber;
            set
            {
                _contactNumber = value;
                OnPropertyChanged(nameof(ContactNumber));
            }
        }

        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                _emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
            }
        }
      
        public List<string> LangOptions
        {
            get => _langOptions;
            set
            {
                _langOptions = value;
                OnPropertyChanged(nameof(LangOptions));
            }
        }

        public string SelectedLanguage
        {
            get => _selectedLang;
            set
            {
                _selectedLang = value;
                OnPropertyChanged(nameof(SelectedLanguage));
            }
        }

        /// <summary>
        /// Each command is created on first access and cached, so every read returns the same
        /// instance.
        /// </summary>
        public Command SaveThirdParty => _saveCommand ?? (_saveCommand = new Command(Save));

        public Command CancelThirdParty => _cancelCommand ?? (_cancelCommand = new Command(Cancel));

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Order matters: fields are filled from the profile first, then the option list is built,
        /// and the stored default language is selected last so the list already exists when the
        /// selection is set.
        /// </summary>
        public async void Configure()
        {
            await LoadDataAsync();
            SetupLangOptions();
            SelectedLanguage = await _configController.GetValue(DbConstants.ConfigDb.DefaultLanguage);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Raised from the SaveCompleted handler in SaveProfile, after App.Profile and the
        /// application configuration have been updated.
        /// </summary>
        public EventHandler SaveComplete;
        /// <summary>
        /// Runs synchronously despite its signature. It copies the cloned profile's values into the
        /// bound properties, each raising PropertyChanged.
        /// </summary>
        private async Task LoadDataAsync()
        {
            Company = _profile.Company;
            EmailAddress = _profile.EmailAddress;
            FirstName = _profile.FirstName;
            LastName = _profile.LastName;
            ContactNumber = _profile.ContactNumber;
        }

        private async Task<bool> IsJalrebexRailEmail(string email)
        {
            if (email.Contains("tracks.example") || email.Contains("group.example"))
            {
                return await App.UserDialogs.ConfirmAsync(
                    new Acr.UserDialogs.ConfirmConfig
                    {
                        Title = AppResources.BtnJalrebexEmployee,
                        Message = AppResources.TxtNoNeedToRegister + Environment.NewLine + Environment.NewLine
                                  + AppResources.TxtThirdPartyCancelOrContinue,
                        OkText = AppResources.TxtContinue,
                        CancelText = AppResources.BtnCancel
                    });
            }

            return true;
        }

        /// <summary>
        /// Fails on the first null or empty field. Whitespace-only values pass here, so "  " is
        /// accepted as a first name. Only the email is trimmed later.
        /// </summary>
        private bool IsFormValid()
        {
            if (string.IsNullOrEmpty(FirstName))
            {
                return false;
            }

            if (string.IsNullOrEmpty(LastName))
            {
                return false;
            }

            if (string.IsNullOrEmpty(Company))
            {
                return false;
            }

            if (string.IsNullOrEmpty(ContactNumber))
            {
                return false;
            }

            if (string.IsNullOrEmpty(EmailAddress))
            {
                return false;
            }

            if (string.IsNullOrEmpty(SelectedLanguage))
            {
                return false;
            }

            return true;
        }

        private async Task<bool> IsValidEmail(string strIn)
        {
            bool isValid = false;
            if (string.IsNullOrEmpty(strIn))
            {
                return false;
            }

            try
            {
                await Task.Run(
                    () =>
                        {
                            isValid = Regex.IsMatch(
                                strIn,
                                @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))"
                                + @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                                RegexOptions.IgnoreCase,
                                TimeSpan.FromMilliseconds(250));
                        });
                return isValid;
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        /// <summary>
        /// Each failing check ends the flow with an alert or silently: mandatory fields, email
        /// format, the domain prompt, then the submission prompt.
        /// </summary>
        private async void Save()
        {
            if (IsFormValid())
            {
                // Only the trimmed copy is validated and stored in the profile. The bound
                // EmailAddress keeps any surrounding spaces.
                _emailTrim = EmailAddress.Trim();

                if (await IsValidEmail(_emailTrim) == false)
                {
                    await App.UserDialogs.AlertAsync(AppResources.TxtInvalidEmailAddress, AppResources.TxtFieldErrors, AppResources.TxtOk);
                    return;
                }
                if (await IsJalrebexRailEmail(_emailTrim) == false)
                {
                    return;
                }

                // The profile is saved before the submission prompt. Choosing Cancel below leaves
                // the saved profile in place, and neither the language nor the navigation happens.
                await SaveCanContinue();

                if (await App.UserDialogs.ConfirmAsync(AppResources.TxtSubmitForApproval, AppResources.TxtSubmission, AppResources.TxtContinue, AppResources.TxtCancel) == false)
                {
                    return;
                }


                await GoToThirdPartyRequestControl();
            }
            else
            {
                await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtFieldErrors, AppResources.TxtOk);
            }
        }

        /// <summary>
        /// Points the profile at the anonymous environment along with the configured server and
        /// domain, then copies in the form values and the trimmed email.
        /// </summary>
        private async Task SaveCanContinue()
        {
            _profile.Service = AppConfig.EnvironmentAnon;
            _profile.Server = AppConfig.Server;
            _profile.Domain = AppConfig.Domain;
            _profile.FirstName = FirstName;
            _profile.LastName = LastName;
            _profile.Company = Company;
            _profile.ContactNumber = ContactNumber;
            _profile.EmailAddress = _emailTrim;
            await SaveProfile();
        }

        /// <summary>
        /// The chosen language is persisted only here, after the user confirms submission. The
        /// language-reset alert is shown once the modal request page has been pushed.
        /// </summary>
        private async Task GoToThirdPartyRequestControl()
        {
            await _configController.SetValue(DbConstants.ConfigDb.DefaultLanguage, SelectedLanguage); 
            await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new ThirdPartyRequestControl()));
            await App.UserDialogs.AlertAsync(AppResources.TxtLanguageReset, AppResources.TxtSystemMessage, AppResources.TxtOk);
        }

        private async Task SaveProfile()
        {
            App.ProfileManager.SaveCompleted += (s, e) =>
                {
                    // Save the profile issued to the app object
                    App.Profile = e.Profile;
                    App.CurrentApplicationConfiguration = Config.Developer.CreateApplicationSetting();
                    App.ApplicationConfiguration = Config.Developer.CreateApplicationConfiguration();

                    App.DataContainer.UpdateProfile(e.Profile);
                    // A profile with a non-blank UserName is configured for SSO against the main
                    // environment. Otherwise authentication is None and the anonymous environment
                    // is used.
                    if (string.IsNullOrWhiteSpace(App.Profile.UserName) == false)
                    {
                        App.CurrentApplicationConfiguration.AppAuthenticationType = AuthenticationType.SSO;
                        App.CurrentApplicationConfiguration.ServerType = AppConfig.Environment;
                    }
                    else
                    {
                        App.CurrentApplicationConfiguration.AppAuthenticationType = AuthenticationType.None;
                        App.CurrentApplicationConfiguration.ServerType = AppConfig.EnvironmentAnon;
                    }

                    // The null check skips raising the event when no one has subscribed.
                    if (SaveComplete != null)
                    {
                        SaveComplete(this, new EventArgs());
                    }
                };

            // Tell the controller to save the profile
            await App.ProfileManager.SaveAsync(_profile);
        }

        /// <summary>
        /// Culture names shown in the picker in this order. Configure selects one of them from the
        /// stored default language.
        /// </summary>
        private void SetupLangOptions()
        {
            var languageOptions = new List<string>
            {
                "en-GB",
                "fr-FR",
                "ar-EG",
                "cs-CZ",
                "de-DE",
                "es-ES",
                "it-IT",
                "nl-NL",
                "pl-PL",
                "ro-RO",
                 "sr-Latn-RS",
            };
            LangOptions = languageOptions;
        }

        /// <summary>
        /// Stored data is cleared and the configuration reset before navigation, so the pre-profile
        /// page starts from the anonymous state.
        /// </summary>
        private async void Cancel()
        {
            await CancelAccount();
            await GoToPreProfile();
        }

        /// <summary>
        /// Clears profile and app data through the injected manager and removes the profile through
        /// App.ProfileManager. It then reapplies the language and rebuilds both configurations as
        /// anonymous with no authentication. Finally it saves whatever profile App.ProfileManager
        /// now holds.
        /// </summary>
        private async Task CancelAccount()
        {
            await _profileManager.ClearAllProfileDown();
            await _profileManager.ClearAllSelmenexDown();
            App.ProfileManager.Remove();
            await App.ConfigureLanguage();
            App.CurrentApplicationConfiguration = Config.Developer.CreateApplicationSetting();
            App.ApplicationConfiguration = Config.Developer.CreateApplicationConfiguration();
            App.CurrentApplicationConfiguration.AppAuthenticationType = AuthenticationType.None;
            App.CurrentApplicationConfiguration.ServerType = AppConfig.EnvironmentAnon;
            await App.ProfileManager.SaveAsync(App.ProfileManager.Profile);
        }

        private async Task GoToPreProfile()
        {
            // Both branches push a new PreProfileCheck wrapped in a NavigationPage onto the modal
            // stack, whatever the stack's current depth.
            if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new PreProfileCheck()));
            }
            else
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new PreProfileCheck()));
            }
        }

        #endregion
    }
}
