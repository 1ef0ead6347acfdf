/*
 * Backs a Xamarin.Forms page for entering or editing one safety conversation record. Initialize
 * awaits Configure to fill the conversation-type and division pick lists. It then either copies an
 * existing SafetyConversation into the bindable properties, or applies stored defaults and a new
 * Guid. The three commands share one path: IsFormValid, then DateConsistent, then Save. Save
 * copies the properties back onto SafetyConversation and adds or updates it through the safety
 * conversation controller. The save command then returns to the previous page, while the close
 * call and best practice commands open a child page prefilled from the saved record and linked to
 * it by its Guid.
 */
using Acr.UserDialogs;
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Config;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Dto;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.ViewModel.BestPractice;
using Jalrebex.Selmenex.ViewModel.CloseCalls;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Jalrebex.Selmenex.View.BestPractice;
using Jalrebex.Selmenex.View.CloseCalls;
using Jalrebex.Selmenex.View.SafetyConversations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Core.Constants;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.ViewModel.SafetyConversations
{
    public class SafetyConversationDetailViewModel : ProjectBaseViewModel
    {
        #region Instance Variables
        /// <summary>
        /// Record being edited. It is null until a caller assigns one or Save creates one, and
        /// Initialize uses that null to choose between loading the record and applying defaults.
        /// </summary>
        private SafetyConversation _safetyConversation;
        private List<String> _conversationTypes;
        private List<String> _divisionProjects;
        private String _division;
        private String _conversationType;
        private List<String> _verificationTypes;
        private String _conversationHeldWith;
        private DateTime _conversationDate;
        private String _location;
        private List<String> _allDivisions;
        private String _project;
        private bool _verificationOption;
        private String _conversationResult;
        private bool _verificationTypeVisible;
        /// <summary>
        /// Five verification flags. GetAllSelectedVerificationOptions turns them into the stored
        /// comma list, and SelectVerificationOptions turns that list back into flags.
        /// </summary>
        private bool _toggleDesign; 
        private bool _toggleProcess;
        private bool _toggleEquipment;
        private bool _togglePeople;
        private bool _toggleMitigation;
        private String _whatLearned;
        private String _accompaniedBy;
        /// <summary>
        /// Identifier of this conversation. Save copies it onto the record, and child close calls
        /// and best practices reference it as ParentGuid.
        /// </summary>
        private String _guid;
        private INavigation _navigation;
        /// <summary>
        /// Time of day from the form. Save does not write it to the record; it is only combined
        /// with the date in GetEventDateTime for child records.
        /// </summary>
        TimeSpan _conversationTime;

        // Commands
        private Command _saveCommand;
        private Command _createCloseCall;
        private Command _createBestPractice;
        #endregion

        /// <summary>
        /// Resolved once in the constructor from the application service provider. Save uses the
        /// safety conversation controller and SetUpDefaults uses the config controller.
        /// </summary>
        ISafetyConversationController _scController;
        IConfigController _configController;

        /// <summary>
        /// Starts every pick list empty so bindings have a list before Configure replaces them. The
        /// navigation passed in is what the commands use to pop this page or push child pages.
        /// </summary>
        public SafetyConversationDetailViewModel(INavigation nav)
        {
            // Create Collections
            _conversationTypes = new List<String>();
            _divisionProjects = new List<String>();
            _verificationTypes = new List<String>();
            _allDivisions = new List<String>();

            //Set Booleans
            _verificationTypeVisible = false;
            _navigation = nav;

            _scController = StartUp.ServiceProvider.GetService<ISafetyConversationController>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
        }

        #region Public Properties
        public SafetyConversation SafetyConversation
        {
            get { return _safetyConversation; }
            set
            {
                // Only this setter and the ConversationTypes setter skip the change notification
                // when the same reference is assigned; the other setters always raise it.
                if (_safetyConversation == value)
                    return;
                _safetyConversation = value;
                OnPropertyChanged(nameof(SafetyConversation));
            }
        }

        public List<String> ConversationTypes
        {
            get { return _conversationTypes; }
            set
            {
                if (_conversationTypes == value)
                    return;
                _conversationTypes = value;
                OnPropertyChanged(nameof(ConversationTypes));
            }
        }

        public List<String> DivisionProjects
        {
            get { return _divisionProjects; }
            set
            {
                // SetUpProjects assigns a whole new list here, so a bound picker is notified and
                // reloads.
                _divisionProjects = value;
                OnPropertyChanged(nameof(DivisionProjects));
            }
        }

        /// <summary>
        /// Holds a division description, not an id. Setting it does not refresh the project list;
        /// SetUpProjects must be called, which matches this text against Divisions by Description.
        /// </summary>
        public String Division
        {
            get { return _division; }
            set
            {

                _division = value;
                OnPropertyChanged(nameof(Division));
            }
        }

        public String ConversationType
        {
            get { return _conversationType; }
            set
            {
                _conversationType = value;
                OnPropertyChanged(nameof(ConversationType));
            }
        }

        public List<String> VerificationTypes
        {
            get { return _verificationTypes; }
            set
            {
                _verificationTypes = value;
                OnPropertyChanged(nameof(VerificationTypes));
            }
        }

        public String ConversationHeldWith
        {
            get { return _conversationHeldWith; }
            set
            {
                _conversationHeldWith = value;
                OnPropertyChanged(nameof(ConversationHeldWith));
            }
        }

        public DateTime ConversationDate
        {
            get { return _conversationDate; }
            set
            {
                _conversationDate = value;
                OnPropertyChanged(nameof(ConversationDate));
            }
        }

        public String Location
        {
            get { return _location; }
            set
            {
                _location = value;
                OnPropertyChanged(nameof(Location));
            }
        }

        public List<String> AllDivisions
        {
            get { return _allDivisions; }
            set
            {
                _allDivisions = value;
                OnPropertyChanged(nameof(AllDivisions));
            }
        }
        public String ConversationResult
        {
            get { return _conversationResult; }
            set
            {
                _conversationResult = value;
                OnPropertyChanged(nameof(ConversationResult));
            }
        }

        public String Project
        {
            get { return _project; }
            set
            {
                _project = value;
                OnPropertyChanged(nameof(Project));
            }
        }

        public bool VerificationOptions
        {
            get { return _verificationOption; }
            set
            {
                _verificationOption = value;
                OnPropertyChanged(nameof(VerificationOptions));
            }
        }

        /// <summary>
        /// True only for the verification conversation type. ConvoType_Selected sets it while
        /// editing and Initialize sets it when loading a record.
        /// </summary>
        public bool VerificationTypeVisible
        {
            get { return _verificationTypeVisible; }
            set
            {
                _verificationTypeVisible = value;
                OnPropertyChanged(nameof(VerificationTypeVisible));
            }
        }

        public bool ToggleDesign
        {
            get { return _toggleDesign; }
            set
            {
                _toggleDesign = value;
                OnPropertyChanged(nameof(ToggleDesign));

            }
        }

        public bool ToggleProcess
        {
            get { return _toggleProcess; }
            set
            {
                _toggleProcess = value;
                OnPropertyChanged(nameof(ToggleProcess));

            }
        }

        public bool ToggleEquipment
        {
            get { return _toggleEquipment; }
            set
            {
                _toggleEquipment = value;
                OnPropertyChanged(nameof(ToggleEquipment));

            }
        }

        public bool TogglePeople
        {
            get { return _togglePeople; }
            set
            {
                _togglePeople = value;
                OnPropertyChanged(nameof(TogglePeople));

            }
        }

        public bool ToggleMitigation
        {
            get { return _toggleMitigation; }
            set
            {
                _toggleMitigation = value;
                OnPropertyChanged(nameof(ToggleMitigation));

            }
        }

        public String WhatLearned
        {
            get { return _whatLearned; }
            set
            {
                _whatLearned = value;
                OnPropertyChanged(nameof(WhatLearned));
            }
        }

        public String AccompaniedBy
        {
            get { return _accompaniedBy; }
            set
            {
                _accompaniedBy = value;
                OnPropertyChanged(nameof(AccompaniedBy));

            }
        }

        /// <summary>
        /// This property is also named Guid, so inside this class the framework type has to be
        /// written as System.Guid.
        /// </summary>
        public String Guid
        {
            get { return _guid; }
            set
            {
                _guid = value;
                OnPropertyChanged(nameof(Guid));

            }
        }

        public TimeSpan ConversationTime
        {
            get { return _conversationTime; }
            set
            {
                _conversationTime = value;
                OnPropertyChanged(nameof(ConversationTime));
            }
        }

        #endregion

        #region Command Defs
        public Command SaveCommand
        {
            // Created on first read and cached, so every binding gets the same Command instance.
            // The same pattern is used for the other two commands.
            get { return _saveCommand ?? (_saveCommand = new Command(SaveClicked)); }
        }

        public Command CreateCloseCall
        {
            get { return _createCloseCall ?? (_createCloseCall = new Command(LogCloseCall)); }
        }

        public Command CreateBestPractice
        {
            get { return _createBestPractice ?? (_createBestPractice = new Command(LogBestPractice)); }
        }
        #endregion

        /// <summary>
        /// Order matters: PopulateDivisions reads Divisions, so it runs only after GetDivisions has
        /// been awaited.
        /// </summary>
        public async Task Configure()
        {
            PopulateConversationTypes();
            await GetDivisions();
            PopulateDivisions();
        }

        private void PopulateDivisions()
        {
            var allDivisions = new List<String>();
            // Divisions comes from the base view model. Only each division's Description reaches
            // the picker, and SetUpProjects later maps the chosen text back to the division.
            foreach (Division division in Divisions)
            {
                allDivisions.Add(division.Description);
            }
            AllDivisions = allDivisions;
        }

        private void PopulateConversationTypes()
        {
            // Looks for the entity named "conversationtype" in the application document. If there
            // is none, the list keeps its previous contents, which is empty after construction.
            var conversationTypes = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "conversationtype");
            if (conversationTypes != null)
            {
                ConversationTypes = conversationTypes.Items.Select(ct => ct.Description).ToList();
            }
        }

        public void SetUpProjects()
        {
            // A blank division leaves the project list untouched. A division with no match in
            // Divisions leaves the list emptied in place by Clear.
            if (!string.IsNullOrWhiteSpace(Division))
            {
                DivisionProjects.Clear();
                var currentDivision = Divisions.FirstOrDefault(p => p.Description == Division);
                if (currentDivision != null)
                {
                    DivisionProjects = currentDivision.Projects.Select(p => p.Description).ToList();
                }
            }
        }

        /// <summary>
        /// Builds a comma-terminated list of the localized labels for the flags that are on, in a
        /// fixed order. For example, with Design and People on, the result is the design label, a
        /// comma, the people label, and a trailing comma. With no flags on, the result is an empty
        /// string.
        /// </summary>
        public String GetAllSelectedVerificationOptions()
        {
            String verificationOptions = "";
            if (ToggleDesign)
            {
                verificationOptions += AppResources.LblDesign + ",";
            }
            if (ToggleProcess)
            {
                verificationOptions += AppResources.LblProcess + ",";
            }
            if (ToggleEquipment)
            {
                verificationOptions += AppResources.LblEquipment + ",";
            }
            if (TogglePeople)
            {
                verificationOptions += AppResources.LblPeople + ",";
            }
            if (ToggleMitigation)
            {
                verificationOptions += AppResources.LblMitigation + ",";
            }
            return verificationOptions;
        }

        /// <summary>
        /// This method is async void, so callers cannot await it. The properties fill in after it
        /// returns, once Configure and any defaults have finished.
        /// </summary>
        public async void Initialize()
        {
            await Configure();

            if (SafetyConversation != null)
            {
                // Parses the stored round-trip string written by Save. A null or malformed value
                // makes DateTime.Parse throw.
                ConversationDate = DateTime.Parse(SafetyConversation.ConversationDate);
                Division = SafetyConversation.Division;
                ConversationType = SafetyConversation.ConversationType;
                Location = SafetyConversation.Location;
                ConversationHeldWith = SafetyConversation.ConversationHeldWith;
                Project = SafetyConversation.Project;
                ConversationResult = SafetyConversation.ConversationResult;
                AccompaniedBy = SafetyConversation.AccompaniedBy;
                SelectVerificationOptions(GetAllSelectedVerificationOptions());
                Guid = SafetyConversation.Guid;
                // The verification flags are shown only when the record has a type and that type
                // equals the localized verification label.
                if (!string.IsNullOrEmpty(SafetyConversation.ConversationType)
                        && ConversationType == AppResources.TxtVerification)
                {
                    VerificationTypeVisible = true;
                }
                // Turns the stored comma list back into flags; the check skips records saved with
                // no options selected.
                if (!string.IsNullOrEmpty(SafetyConversation.VerificationOptions))
                {
                    SelectVerificationOptions(SafetyConversation.VerificationOptions);
                }
            }
            else
            {
                await SetUpDefaults();
                // A new record gets a fresh identifier here. Save later keeps it, so children
                // created before or after saving point to the same parent.
                Guid = System.Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Only ever sets flags to true and never clears them. Each piece must equal a label
        /// exactly, so the empty piece after the trailing comma matches nothing. Passing null makes
        /// Split throw, which is why Initialize checks the stored value first.
        /// </summary>
        void SelectVerificationOptions(String verificationOptions)
        {
            foreach (String opt in verificationOptions.Split(','))
            {

                if (opt == AppResources.LblDesign) ToggleDesign = true;
                if (opt == AppResources.LblProcess) ToggleProcess = true;
                if (opt == AppResources.LblEquipment) ToggleEquipment = true;
                if (opt == AppResources.LblPeople) TogglePeople = true;
                if (opt == AppResources.LblMitigation) ToggleMitigation = true;
            }
        }

        /// <summary>
        /// Defaults the date and time of day to now and the prompt text to the education prompt.
        /// </summary>
        private async Task SetUpDefaults()
        {
            DateTime now = DateTime.Now;
            ConversationDate = now;
            ConversationTime = now.TimeOfDay;

            // Only the "fr-FR" setting preselects the education type; any other language leaves
            // the type empty for the user to choose.
            string currentLanguage = await _configController.GetValue(DbConstants.ConfigDb.DefaultLanguage);
            if(currentLanguage == "fr-FR")
            {
                ConversationType = AppResources.TxtEducation;
            }
            VerificationTypeVisible = false;
            WhatLearned = AppResources.TxtLearn;
            String defaultDivision = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
            // The value "-1" means no default is stored. The project default is read only when a
            // division default exists.
            if (defaultDivision != "-1")
            {
                Division = defaultDivision;
                // Builds the project list for the default division before assigning the default
                // project, so the project is one of the listed options.
                SetUpProjects();
                String defaultProject = await _configController.GetValue(DbConstants.ConfigDb.DefaultProject);
                if (defaultProject != "-1")
                {
                    Project = defaultProject;
                }
            }
           
        }

        /// <summary>
        /// Creates the record if none was loaded, copies the form into it, and then chooses to add
        /// or update it.
        /// </summary>
        public async Task Save()
        {
            if (SafetyConversation == null)
            {
                SafetyConversation = new SafetyConversation();
            }

            String verificationOptions = GetAllSelectedVerificationOptions();

            SafetyConversation.VerificationOptions = verificationOptions;
            SafetyConversation.ConversationHeldWith = ConversationHeldWith;
            // Keeps only the date part and writes it in the round-trip "o" format. The offset is
            // the local one unless the value's Kind is Utc.
            SafetyConversation.ConversationDate = ((DateTimeOffset)ConversationDate.Date).ToString("o");
            SafetyConversation.ConversationType = ConversationType;
            SafetyConversation.VerificationOptions = verificationOptions;
            SafetyConversation.ConversationResult = ConversationResult;
            SafetyConversation.Location = Location;
            // A new UniqueId is generated on every save, unlike Guid, which stays fixed for the
            // record.
            SafetyConversation.UniqueId = System.Guid.NewGuid().ToString();
            SafetyConversation.Guid = Guid;
            SafetyConversation.AccompaniedBy = AccompaniedBy;
            // Uses the local standard time zone name. On iOS and Android it is replaced by the
            // value from the platform ILocalizeTimezone service.
            String timeZoneId = TimeZoneInfo.Local.StandardName;
            if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS || Xamarin.Forms.Device.RuntimePlatform == Device.Android)
            {
                timeZoneId = DependencyService.Get<ILocalizeTimezone>().GetTimeZone();
            }
            SafetyConversation.TimeZone = timeZoneId;
            // A null division or project leaves the value already on the record unchanged instead
            // of clearing it.
            if (Division != null)
            {
                SafetyConversation.Division = Division;
            }
            if (Project != null)
            {
                SafetyConversation.Project = Project;
            }
            // A SafetyConversationId of zero is treated as not yet stored, so the record is added;
            // any other id updates the existing record.
            if (SafetyConversation.SafetyConversationId == 0)
            {
                await _scController.Add(SafetyConversation);
            }
            else
            {
                await _scController.Update(SafetyConversation);
            }
        }

        /// <summary>
        /// Requires six text fields to be non-empty. WhatLearned, AccompaniedBy and the
        /// verification flags are optional.
        /// </summary>
        public bool IsFormValid()
        {
            if (String.IsNullOrEmpty(ConversationHeldWith)) { return false; }
            if (String.IsNullOrEmpty(Location)) { return false; }
            if (String.IsNullOrEmpty(ConversationResult)) { return false; }
            if (String.IsNullOrEmpty(ConversationType)) { return false; }
            if (String.IsNullOrEmpty(Division)) { return false; }
            if (String.IsNullOrEmpty(Project)) { return false; }
            return true;
        }

        public bool DateConsistent()
        {
            // Compares calendar dates only, so any time later today still passes; a date of
            // tomorrow or later fails.
            if (ConversationDate.Date > DateTime.Now.Date)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For the verification type, shows the flags and switches the prompt to the discover text.
        /// For any other type, hides the flags, clears all five, and sets the prompt only for the
        /// education and motivation types; other types leave the prompt as it was.
        /// </summary>
        public void ConvoType_Selected()
        {
            if (ConversationType == AppResources.TxtVerification)
            {
                VerificationTypeVisible = true;
                WhatLearned = AppResources.TxtDiscover;
            }
            else
            {
                if (ConversationType == AppResources.TxtEducation)
                    WhatLearned = AppResources.TxtLearn;
                if (ConversationType == AppResources.TxtMotivation)
                    WhatLearned = AppResources.TxtCover;
                VerificationTypeVisible = false;
                ToggleDesign = false;
                ToggleProcess = false;
                ToggleEquipment = false;
                TogglePeople = false;
                ToggleMitigation = false;
            }
        }

        /// <summary>
        /// The informational alert is awaited before Save runs, so the record is written only after
        /// the user dismisses it. The page is popped only after the save completes.
        /// </summary>
        async void SaveClicked()
        {
            if (IsFormValid())
            {
                if (DateConsistent())
                {
                    await App.UserDialogs.AlertAsync(AppResources.TxtSyncOutstandingCcAndBp, AppResources.TxtSystemMessage, AppResources.TxtOk);
                    await Save();
                    await _navigation.PopAsync();
                }
                else
                {
                    await App.UserDialogs.AlertAsync(AppResources.TxtDateTimeInFuture, AppResources.TxtSystemInformation, AppResources.TxtOk);
                }
            }
            else
            {
                await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtSystemMessage, AppResources.TxtOk);
            }
        }

        /// <summary>
        /// Saves first so SafetyConversation exists and carries the Guid, date, division, project
        /// and location that the new close call copies.
        /// </summary>
        async void LogCloseCall()
        {
            if (IsFormValid())
            {
                if (DateConsistent())
                {
                    await Save();
                    // The child page's view model receives a new close call linked to this
                    // conversation through ParentGuid. Its EventTime is the combined date and time
                    // formatted with the short time pattern "t".
                    var cc = new CloseCallDetail();
                    (cc.BindingContext as CloseCallViewModel).CloseCall = new CloseCall() { ParentGuid = SafetyConversation.Guid, EventDate = SafetyConversation.ConversationDate, Division = SafetyConversation.Division, Project = SafetyConversation.Project, Location = SafetyConversation.Location, EventTime = this.GetEventDateTime().ToString("t") };
                    await _navigation.PushAsync(cc);
                }
                else
                {
                    await App.UserDialogs.AlertAsync(AppResources.TxtDateTimeInFuture, AppResources.TxtSystemInformation, AppResources.TxtOk);
                }
            }
            else
            {
                await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtSystemMessage, AppResources.TxtOk);
            }
        }

        /// <summary>
        /// Same flow as LogCloseCall, but it opens a best practice page prefilled from the saved
        /// conversation.
        /// </summary>
        async void LogBestPractice()
        {
            if (IsFormValid())
            {
                if (DateConsistent())
                {
                    await Save();
                    // The new best practice copies ParentGuid, date, division, project and
                    // location from the saved conversation. Its EventTime uses the same "t" short
                    // time format as the close call.
                    var bp = new BestPracticeDetail();
                    (bp.BindingContext as BestPracticeDetailViewModel).BestPractice = new Domain.Sqlite.BestPractice() { ParentGuid = SafetyConversation.Guid, EventDate = SafetyConversation.ConversationDate, Division = SafetyConversation.Division, Project = SafetyConversation.Project, Location = SafetyConversation.Location, EventTime = this.GetEventDateTime().ToString("t") };
                    await _navigation.PushAsync(bp);
                }
                else
                {
                    await App.UserDialogs.AlertAsync(AppResources.TxtDateTimeInFuture, AppResources.TxtSystemInformation, AppResources.TxtOk);
                }
            }
            else
            {
                await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtSystemMessage, AppResources.TxtOk);
            }
        }

        /// <summary>
        /// Passes the date part, the chosen time of day and the current moment to the
        /// GetEventDateTime extension to build the child's event time.
        /// </summary>
        DateTimeOffset GetEventDateTime()
        {
            return ConversationDate.Date.GetEventDateTime(ConversationTime, DateTime.Now);
        }
    }
}
