namespace Jalrebex.Selmenex.ViewModel
{
    using Application = Xamarin.Forms.Application;
    #region Using...
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    using Jalrebex.Selmenex.AppCentreAnalytics;
    using Jalrebex.Selmenex.Config;
    using Jalrebex.Selmenex.Core;
    using Jalrebex.Selmenex.Core.Authentication.Controllers;
    using Jalrebex.Selmenex.Core.Constants;
    using Jalrebex.Selmenex.Core.Controllers;
    using Jalrebex.Selmenex.Domain.Structures;
    using Jalrebex.Selmenex.Extensions;
    using Jalrebex.Selmenex.Manager;
    using Jalrebex.Selmenex.Resx;
    using Jalrebex.Selmenex.Services;
    using Jalrebex.Selmenex.Validation;
    using Jalrebex.Selmenex.View;
    using Jalrebex.Selmenex.View.Feedback;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Logging;

    using Xamarin.Essentials;
    using Xamarin.Forms;

    using Profile = Jalrebex.Selmenex.Domain.Structures.Profile;
   
    #endregion

    /// <summary>
    /// View-model for the profile page.
    /// </summary>
    public class ProfileViewModel : BaseValidationViewModel
    {
        #region Fields...
        /// <summary>
        /// The profile manager.
        /// </summary>
        private readonly IProfileManager _profileManager;

        /// <summary>
        /// The auth service.
        /// </summary>
        private readonly IAuthService _authService;

        /// <summary>
        /// The configuration controller.
        /// </summary>
        private readonly IConfigController _configController;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// The _organizational controller.
        /// </summary>
        private readonly IOrganizationalController _organizationalController;

        /// <summary>
        /// The profile.
        /// </summary>
        private Profile _profile;

        /// <summary>
        /// The profile loaded flag.
        /// </summary>
        private bool _isProfileLoaded;

        /// <summary>
        /// The current companies.
        /// </summary>
        private List<string> _companies;

        /// <summary>
        /// The language options.
        /// </summary>
        private List<string> _langOptions;

        /// <summary>
        /// The selected lang.
        /// </summary>
        private string _selectedLang;

        /// <summary>
        /// The selected company.
        /// </summary>
        private string _selectedCompany;

        /// <summary>
        /// The user name.
        /// </summary>
        private string _userName;

        /// <summary>
        /// The parent.
        /// </summary>
        private Jalrebex.Selmenex.View.Profile _parent;

        /// <summary>
        /// The login command.
        /// </summary>
        private Command _loginCommand;

        /// <summary>
        /// The sign out command
        /// </summary>
        private Command _signOutCommand;

        /// <summary>
        /// The save complete.
        /// </summary>
        public EventHandler SaveComplete;

        /// <summary>
        /// The is signed In.
        /// </summary>
        private bool _isSignedIn;

        /// <summary>
        /// The sign out text.
        /// </summary>
        private string _signOutText;

        /// <summary>
        /// The is enabled.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// The original language.
        /// </summary>
        private string _originalLanguage;

        /// <summary>
        /// The original company.
        /// </summary>
        private string _originalCompany;

        /// <summary>
        /// The is configured.
        /// </summary>
        private bool _isConfigured;

        #endregion

        #region Public properties...

        /// <summary>
        /// Gets the login command.
        /// </summary>
        public Command LoginCommand => _loginCommand
                                       ?? (_loginCommand = new Command(UserLogin, CanLogin));

        /// <summary>
        /// Gets the sign out command
        /// </summary>
        public Command SignOutCommand => _signOutCommand ?? (_signOutCommand = new Command(SignOut));

        #endregion

        /// <summary>
        /// The can login.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool CanLogin()
        {
            // Login is available only while validation has recorded no errors. UserName's setter
            // refreshes this check after each change.
            return !HasErrors;
        }

        #region Construction...

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileViewModel"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ProfileViewModel(Jalrebex.Selmenex.View.Profile parent)
        {
            _profileManager = StartUp.ServiceProvider.GetService<IProfileManager>();
            _authService = StartUp.ServiceProvider.GetService<IAuthService>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
            _logger = StartUp.ServiceProvider.GetService<ILogger>();
            _organizationalController = StartUp.ServiceProvider.GetService<IOrganizationalController>();

            // Works on a copy so that edits made on this screen reach App.Profile only through
            // Save, where the saved profile from the SaveCompleted event replaces it.
            _profile = App.Profile.Clone();

            this.IsProfileLoaded = true;

            // Both flags come from the same preference: a valid stored profile shows the user as
            // signed in and locks the editable fields, and no stored profile leaves them unlocked.
            this.IsSignedIn = Preferences.Get(Keys.ValidProfile, false);
            this.IsEnabled = !Preferences.Get(Keys.ValidProfile, false);
            this.UserName = this._profile.UserName;
            this._parent = parent;
            // Companies is still unset at this point, so this copies the field onto itself. The
            // list is filled later by Configure.
            this._companies = this.Companies;
        }
        #endregion

        #region Binded Properties...

        /// <summary>
        /// Gets or sets the profile.
        /// </summary>
        public Profile Profile
        {
            get => _profile;

            set
            {
                if (_profile == value)
                {
                    return;
                }

                _profile = value;
                OnPropertyChanged(nameof(Profile));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;

            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the companies.
        /// </summary>
        public List<string> Companies
        {
            get => _companies;

            set
            {
                if (_companies == value)
                {
                    return;
                }

                _companies = value; 
                OnPropertyChanged(nameof(Companies));
            }
        }

        /// <summary>
        /// The is configured.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsConfigured()
        {
            return this._isConfigured;
        }

        /// <summary>
        /// Gets or sets a value indicating whether is profile loaded.
        /// </summary>
        public bool IsProfileLoaded
        {
            get { return _isProfileLoaded; }

            set
            {
                if (_isProfileLoaded == value)
                {
                    return;
                }

                _isProfileLoaded = value;
                OnPropertyChanged(nameof(IsProfileLoaded));
            }
        }

        /// <summary>
        /// Gets or sets the language options.
        /// </summary>
        public List<string> LangOptions
        {
            get => _langOptions;

            set
            {
                _langOptions = value;
                OnPropertyChanged(nameof(LangOptions));
            }
        }

        /// <summary>
        /// Gets or sets the selected language.
        /// </summary>
        public string SelectedLanguage
        {
            get => _selectedLang;

            set
            {
                _selectedLang = value;
                // The UI culture switches as soon as a language is picked, before anything is
                // saved. SetOriginalLanguage puts back the stored culture if the user leaves
                // without saving.
                OnLanguageChanged(_selectedLang);
                OnPropertyChanged(nameof(SelectedLanguage));
            }
        }

        /// <summary>
        /// Gets or sets the selected company.
        /// </summary>
        public string SelectedCompany
        {
            get => _selectedCompany;

            set
            {
                _selectedCompany = value;
                OnPropertyChanged(nameof(SelectedCompany));
            }
        }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName
        {
            get => _userName;

            set
            {
                _userName = value;
                // The value is validated before the change is raised so that bound error state and
                // the login button's can-execute reflect the new user name together.
                Validate(() => ProfileValidator.IsUserNameValid(_userName), "username is invalid");
                OnPropertyChanged(nameof(UserName));
                LoginCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// The is signed In.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsSignedIn
        {
            get => _isSignedIn;

            set
            {
                _isSignedIn = value;
                OnPropertyChanged(nameof(IsSignedIn));
            }
        }

        /// <summary>
        /// Sign Out Text
        /// </summary>
        public string SignOutText
        {
            get => _signOutText;

            set
            {
                _signOutText = value;
                OnPropertyChanged(nameof(SignOutText));
            }
        }

        /// <summary>
        /// The configure.
        /// </summary>
        public async Task Configure()
        {
            if (!IsConfigured())
            {
                // Lists are built and stored selections loaded only on the first call. Later calls
                // only refresh the sign-out button text.
                this.SetUpComboBoxes();
                await ConfigureLookups();
                _isConfigured = true;
            }

            // Without a stored profile the button acts as a cancel, so its text follows the
            // sign-in state.
            this.SignOutText = !this.IsSignedIn ? AppResources.TxtCancel : AppResources.BtnSignOut;
        }

        /// <summary>
        /// The save.
        /// </summary>
        internal async Task Save()
        {
            // The handler is attached before SaveAsync so that a SaveCompleted raised during the
            // save is caught. SaveAsync runs it for this save only.
            App.ProfileManager.SaveCompleted += (s, e) =>
                {
                    App.Profile = e.Profile;
                    App.CurrentApplicationConfiguration = Developer.CreateApplicationSetting();
                    App.ApplicationConfiguration = Developer.CreateApplicationConfiguration();
                    App.DataContainer.UpdateProfile(e.Profile);

                    // A user name selects authenticated access against the normal environment. An
                    // empty or blank name falls back to anonymous access against the anonymous
                    // environment.
                    if (!string.IsNullOrWhiteSpace(App.Profile.UserName))
                    {
                        App.CurrentApplicationConfiguration.AppAuthenticationType = Portable.Shared.AuthenticationType.MicrosoftEntraB2C;
                        App.CurrentApplicationConfiguration.ServerType = AppConfig.Environment;
                    }
                    else
                    {
                        App.CurrentApplicationConfiguration.AppAuthenticationType = Portable.Shared.AuthenticationType.Anonymous;
                        App.CurrentApplicationConfiguration.ServerType = AppConfig.EnvironmentAnon;
                    }

                    if (this.SaveComplete != null)
                    {
                        this.SaveComplete(this, new EventArgs());
                    }
                };

            await App.ProfileManager.SaveAsync(Profile);
        }

        /// <summary>
        /// Gets companies
        /// </summary>
        private void GetCompanies()
        {
            List<string> companies;
            // With no companies known locally, the list holds just the default company, so the
            // picker is never empty.
            if(!this._organizationalController.HasCompanies())
            {
                companies = new List<string>();
                companies.Add(DbConstants.Defaults.Company);
            }
            else
            {
                // Company descriptions are copied into a list so the binding gets a fixed
                // snapshot.
                companies = this._organizationalController.CompanyDescriptions().ToList();
            }
           
            this.Companies = companies;
        }

        /// <summary>
        /// The setup lang options.
        /// </summary>
        private void SetupLangOptions()
        {
            // Each entry must be a culture name that CultureInfo.GetCultureInfo accepts, because
            // choosing it is passed straight to OnLanguageChanged.
            LangOptions = new List<string>
                              {
                                  "en-GB", "fr-FR", "ar-EG", "cs-CZ", "de-DE", "es-ES", "it-IT", "nl-NL", "pl-PL", "ro-RO", "sr-Latn-RS"
                              };
        }

        /// <summary>
        /// The on language changed.
        /// </summary>
        /// <param name="language">
        /// The language.
        /// </param>
        private static void OnLanguageChanged(string language)
        {
            Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.CurrentCulture = CultureInfo.GetCultureInfo(language);
        }

        /// <summary>
        /// The set up combo boxes.
        /// </summary>
        private void SetUpComboBoxes()
        {
            this.GetCompanies();
            this.SetupLangOptions();
        }

        /// <summary>
        /// The has language changed.
        /// </summary>
        public bool HasLanguageChanged()
        {
            // Compares against the value loaded from config or last saved by Login, not against
            // the current UI culture.
            return _selectedLang != _originalLanguage;
        }

        /// <summary>
        /// The set original language.
        /// </summary>
        public void SetOriginalLanguage()
        {
            OnLanguageChanged(_originalLanguage);
        }

        /// <summary>
        /// The has company changed.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool HasCompanyChanged()
        {
            return _originalCompany != _selectedCompany;
        }

        /// <summary>
        /// The user login.
        /// </summary>
        private async void UserLogin()
        {
            await this.Login();
        }

        /// <summary>
        /// The login.
        /// </summary>
        private async Task Login()
        {
            Events.Track(EventNameHelper.ProfileSaveClicked);

            // Connection details always come from the app configuration. Only company and user
            // name come from the screen.
            Profile.Domain = AppConfig.Domain;
            Profile.Server = AppConfig.Server;         
            Profile.Service = AppConfig.Environment;
            Profile.Company = SelectedCompany;
            Profile.UserName = UserName;
            Profile.UPN = $"{UserName}{AppConfig.UpnDomain}"; 

            // Captured before the originals are overwritten further down, because it is needed
            // again after the save.
            var companyChanged = this.HasCompanyChanged();

            // Switching language or company is refused while local changes await sync. Keeping
            // both unchanged lets the save go ahead even with outstanding data.
            if (HasLanguageChanged() || companyChanged)
            {
                if (await _profileManager.HasSyncOutstanding())
                {
                    App.UserDialogs.Alert(
                        AppResources.TxtSyncOutstanding,
                        AppResources.TxtSystemMessage,
                        AppResources.TxtOk);
                    return;
                }
            }

            await Save();

            if (App.Profile.Valid)
            {
              await Save();
              if (ProfileValidator.IsValidEmail(App.Profile.UserName ) == true)
                 {
                   App.UserDialogs.Alert(
                   AppResources.TxtInvalidUserName,
                   AppResources.TxtSystemMessage,
                   AppResources.TxtOk);
                 }
              else
                  {
                   // The originals move to the new values only on this path, so the next change
                   // check is made against what was just stored.
                   _originalLanguage = _selectedLang;
                   _originalCompany = _selectedCompany;
                   await this._configController.SetValue(DbConstants.ConfigDb.DefaultLanguage, this._selectedLang);
                   await this._configController.SetValue(DbConstants.ConfigDb.DefaultCompany, this._selectedCompany);

                   // The sync screen is opened modally from the profile page. The "Update Hub"
                   // message is then sent with that page as sender.
                   await this._parent.Navigation.PushModalAsync(new NavigationPage(new UserSyncControl()));
                   MessagingCenter.Send(this._parent, "Update Hub");

                   // Division and project defaults are cleared after a company change so that
                   // choices made under the previous company are not carried over.
                   if (companyChanged)
                   {
                       await this._configController.SetValue(DbConstants.ConfigDb.DefaultDivision, string.Empty);
                       await this._configController.SetValue(DbConstants.ConfigDb.DefaultProject, string.Empty);
                   }
                }
           }
            else
            {
                App.UserDialogs.Alert(
                    AppResources.TxtMandatory,
                    AppResources.TxtSystemMessage,
                    AppResources.TxtOk);
            }
        }

        /// <summary>
        /// Call the config layer to retrieve any stored config values.
        /// We will use these to load up the comboboxes with the last selected option.
        /// </summary>
        private async Task ConfigureLookups()
        {
            // The setters run here, so loading the stored language also applies its culture.
            this.SelectedCompany = await this._configController.GetValue(DbConstants.ConfigDb.DefaultCompany);
            this.SelectedLanguage = await this._configController.GetValue(DbConstants.ConfigDb.DefaultLanguage);
            // The originals are taken from the loaded values so that a fresh screen reports no
            // language or company change.
            this._originalLanguage = this.SelectedLanguage;
            this._originalCompany = this.SelectedCompany;
        }

        /// <summary>
        /// Confirmed sign out.
        /// </summary>
        private async void SignOut()
        {
            var result = await App.UserDialogs.ConfirmAsync(
                             AppResources.TxtSignOutConfirmMessage,
                             AppResources.TxtSignOutConfirmTitle,
                             AppResources.TxtYes,
                             AppResources.TxtNo);
            if (result)
            {
                // After SignOutAsync, IsSignedIn is false only if the auth sign-out succeeded.
                // Navigation to the pre-profile check depends on that.
                await SignOutAsync();

                if (!this.IsSignedIn)
                {
                    await this.GoToPreProfile();
                }
            }
        }

        /// <summary>
        /// On sign out method.
        /// </summary>
        private async Task SignOutAsync()
        {
            // Local profile and app data are cleared, and the preference is reset, before the auth
            // service is called. These steps happen whatever the auth sign-out returns.
            App.UserDialogs.ShowLoading();
            await _profileManager.ClearAllProfileDown();
            await _profileManager.ClearAllSelmenexDown();

            App.ProfileManager.Remove();
            await App.ConfigureLanguage();
            // This resets the flag the constructor reads, so the next profile screen starts
            // unlocked and shown as signed out.
            Preferences.Set(Keys.ValidProfile, false);

            if (await _authService.SignOutAsync())
            {
                this.IsSignedIn = false;
            }

            // The stored profile is moved to the anonymous environment before settings are rebuilt
            // and it is saved again.
            App.Profile.Service = AppConfig.EnvironmentAnon;
            App.CurrentApplicationConfiguration = Developer.CreateApplicationSetting();
            App.ApplicationConfiguration = Developer.CreateApplicationConfiguration();

            await App.ProfileManager.SaveAsync(App.ProfileManager.Profile);

            App.UserDialogs.HideLoading();
        }

        /// <summary>
        /// The go to pre profile.
        /// </summary>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        private async Task GoToPreProfile()
        {
            if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                // Only modal pages with a title are counted. One more pop is added on top of them.
                // For example, two titled pages give three pops.
                var pageCount = this._parent.Navigation.ModalStack.Count(p => p.Title != null);
                if (pageCount > 0)
                {
                    pageCount += 1;
                    for (var i = 0; i < pageCount; i++)
                    {
                        await App.Current.MainPage.Navigation.PopModalAsync();
                    }
                }
                else
                {
                    // Modal pages exist but none has a title, so the pre-profile check is pushed
                    // instead of popping.
                    await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new PreProfileCheck()));
                }
            }
            else
            {
                await Application.Current.MainPage
                    .Navigation
                    .PushModalAsync(
                        new NavigationPage(new PreProfileCheck()));
            }
        }
    }
}
