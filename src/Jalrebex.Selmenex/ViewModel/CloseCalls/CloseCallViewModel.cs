/*
 * Backs a form for creating or editing a close call record and writing it through the close-call
 * controller. Configure first fills the pickers from the application document and the divisions.
 * It then either copies an assigned CloseCall into the bound properties or starts from the current
 * time and the configured defaults. While the form is open, the user can capture a GPS fix and
 * choose life-saving rules in a popup. Saving validates the form, copies the properties back into
 * CloseCall, adds or updates it, and rewrites its rule links. CloseCall and LifeSavingRuleItems
 * are the state these steps share, so any existing CloseCall must be assigned before Configure
 * runs.
 */
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.ViewModel.Popups;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Jalrebex.Selmenex.View.CloseCalls;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.View.Popups;
using Rg.Plugins.Popup.Contracts;
using System.Threading;

namespace Jalrebex.Selmenex.ViewModel.CloseCalls
{
    /// <summary>
    /// Holds every form field as a notifying property, so bound controls refresh when code assigns
    /// them, and exposes the save, GPS, image and rule actions as commands.
    /// </summary>
    public class CloseCallViewModel : ProjectBaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Only the date part is used when saving or checking; the time of day comes from
        /// _closeCallTime.
        /// </summary>
        private DateTime _closeCallDate;
        /// <summary>
        /// A time of day, joined with _closeCallDate.Date whenever a full timestamp is needed.
        /// </summary>
        private TimeSpan _closeCallTime;

        /// <summary>
        /// Null while a new close call is being entered; SaveDetails creates it on first save.
        /// </summary>
        private CloseCall _closeCall;

        // Combobox fields
        private string _selectedDivision;
        /// <summary>
        /// Division descriptions built from Divisions by PopulateDivisionOptions.
        /// </summary>
        private List<string> _divisionOptions;

        private string _selectedProject;
        /// <summary>
        /// Project descriptions for the selected division, rebuilt by SetUpProjects.
        /// </summary>
        private List<string> _projectOptions;

        private string _closeCallLocation;

        private List<string> _sitetypes;
        private string _selectedSiteType;

        /// <summary>
        /// Summary label shown for the rule picker, such as a count of chosen rules, not a rule
        /// value.
        /// </summary>
        private string _selectedLsr;

        /// <summary>
        /// Backs LifeSavingRuleItems, the rules that SaveLsrItems links to the close call.
        /// </summary>
        private List<LsrItem> _lifeSavingRuleOptions;

        private List<string> _statuses;
        private string _selectedStatus;

        // Text field
        private string _closeCallDescription;
        private string _closeCallResolution;
        private string _closeCallLatitude;
        private string _closeCallLongitude;
        private string _closeCallAccuracy;
        /// <summary>
        /// Written to the record as an empty string when blank or whitespace.
        /// </summary>
        private string _parentGuid;

        private Command _addGPSCommand;
        private Command _saveCloseCallCommand;
        private Command _addImagesCommand;
        private Command _displayPopup;

        private INavigation _navigation;
        /// <summary>
        /// Replaced with a new source on each location request in GetCurrentLocation.
        /// </summary>
        private CancellationTokenSource cts;
        private ICloseCallController _ccController;
        private IConfigController _configController;

        private readonly IPopupNavigation _popupNavigation;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// Resolves both controllers from the startup service provider; GetService yields null for
        /// an unregistered service.
        /// </summary>
        public CloseCallViewModel(INavigation nav)
        {
            Title = AppResources.TxtDetails;

            _ccController = StartUp.ServiceProvider.GetService<ICloseCallController>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
            _navigation = nav;

            // The later assignments go through the property setters, so each raises its change
            // notification.
            ProjectOptions = new List<string>();
            LifeSavingRuleItems = new List<LsrItem>();
            SiteTypes = _sitetypes;
            Statuses = _statuses;
            DivisionOptions = _divisionOptions;
            ProjectOptions = _projectOptions;
            // Placeholder label until stored rules load or the popup returns a selection.
            SelectedLsr = AppResources.TxtPleaseSelect;
            // Uses the plugin's shared popup navigation rather than the page navigation passed in.
            _popupNavigation = Rg.Plugins.Popup.Services.PopupNavigation.Instance;
        }

        #endregion Constructor

        #region Properties

        public DateTime CloseCallDate
        {
            get => _closeCallDate;
            set
            {
                _closeCallDate = value;
                OnPropertyChanged(nameof(CloseCallDate));
            }
        }

        public TimeSpan CloseCallTime
        {
            get => _closeCallTime;
            set
            {
                _closeCallTime = value;
                OnPropertyChanged(nameof(CloseCallTime));
            }
        }

        public CloseCall CloseCall
        {
            get => _closeCall;
            set
            {
                _closeCall = value;
                OnPropertyChanged(nameof(CloseCall));
            }
        }

        public string SelectedDivision
        {
            get => _selectedDivision;
            set
            {
                _selectedDivision = value;
                OnPropertyChanged(nameof(SelectedDivision));
            }
        }

        public List<string> DivisionOptions
        {
            get => _divisionOptions;
            set
            {
                _divisionOptions = value;
                OnPropertyChanged(nameof(DivisionOptions));
            }
        }

        public string SelectedProject
        {
            get => _selectedProject;
            set
            {
                _selectedProject = value;
                OnPropertyChanged(nameof(SelectedProject));
            }
        }

        public List<string> ProjectOptions
        {
            get => _projectOptions;
            set
            {
                _projectOptions = value;
                OnPropertyChanged(nameof(ProjectOptions));
            }
        }

        public string CloseCallLocation
        {
            get => _closeCallLocation;
            set
            {
                _closeCallLocation = value;
                OnPropertyChanged(nameof(CloseCallLocation));
            }
        }

        public List<string> SiteTypes
        {
            get { return _sitetypes; }

            set
            {
                // Skips the notification when the same list instance is assigned again.
                if (_sitetypes == value)
                {
                    return;
                }
                _sitetypes = value;
                OnPropertyChanged(nameof(SiteTypes));
            }
        }

        public string SelectedSiteType
        {
            get => _selectedSiteType;
            set
            {
                _selectedSiteType = value;
                OnPropertyChanged(nameof(SelectedSiteType));
            }
        }

        public string SelectedLsr
        {
            get => _selectedLsr;
            set
            {
                _selectedLsr = value;
                OnPropertyChanged(nameof(SelectedLsr));
            }
        }

        public List<LsrItem> LifeSavingRuleItems
        {
            get => _lifeSavingRuleOptions;
            set
            {
                _lifeSavingRuleOptions = value;
                OnPropertyChanged(nameof(LifeSavingRuleItems));
            }
        }

        public List<string> Statuses
        {
            get { return _statuses; }

            set
            {
                // Skips the notification when the same list instance is assigned again.
                if (_statuses == value)
                {
                    return;
                }
                _statuses = value;
                OnPropertyChanged(nameof(Statuses));
            }
        }

        public string SelectedStatus
        {
            get => _selectedStatus;
            set
            {
                _selectedStatus = value;
                OnPropertyChanged(nameof(SelectedStatus));
            }
        }

        public string CloseCallDescription
        {
            get => _closeCallDescription;
            set
            {
                _closeCallDescription = value;
                OnPropertyChanged(nameof(CloseCallDescription));
            }
        }

        public string CloseCallResolution
        {
            get => _closeCallResolution;
            set
            {
                _closeCallResolution = value;
                OnPropertyChanged(nameof(CloseCallResolution));
            }
        }

        public string CloseCallLatitude
        {
            get => _closeCallLatitude;
            set
            {
                _closeCallLatitude = value;
                OnPropertyChanged(nameof(CloseCallLatitude));
            }
        }

        public string CloseCallLongitude
        {
            get => _closeCallLongitude;
            set
            {

                _closeCallLongitude = value;
                OnPropertyChanged(nameof(CloseCallLongitude));
            }
        }

        public string CloseCallAccuracy
        {
            get => _closeCallAccuracy;
            set
            {
                _closeCallAccuracy = value;
                OnPropertyChanged(nameof(CloseCallAccuracy));
            }
        }

        public string ParentGuid
        {
            get => _parentGuid;
            set
            {
                _parentGuid = value;
                OnPropertyChanged(nameof(ParentGuid));
            }
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Each command is created on first access and cached, so bindings always receive the same
        /// instance.
        /// </summary>
        public Command AddGPS => _addGPSCommand ?? (_addGPSCommand = new Command(AttachGPS));
        public Command SaveCloseCall => _saveCloseCallCommand ?? (_saveCloseCallCommand = new Command(Save));
        public Command AddImages => _addImagesCommand ?? (_addImagesCommand = new Command(AttachImages));

        public Command DisplayPopup => _displayPopup ?? (_displayPopup = new Command(OnDisplayPopup));
        #endregion Commands

        #region Methods

        /// <summary>
        /// The pickers are filled first, so the values selected below are present in their option
        /// lists.
        /// </summary>
        public async Task Configure()
        {
            await SetUpComboBoxes();

            if (this.CloseCall != null)
            {
                LoadCloseCallDetails();
            }
            else
            {
                // One DateTime.Now reading feeds both the date and the time, so they cannot drift
                // apart across midnight.
                DateTime currentdate = DateTime.Now;
                CloseCallTime = currentdate.TimeOfDay;
                CloseCallDate = currentdate;
                // LoadDefaults is async void, so Configure can return before the default division
                // and project are applied.
                LoadDefaults();
            }
        }

        /// Populate the Project combobox for the selected division
        public void SetUpProjects()
        {
            // A blank division leaves the current project options untouched.
            if (!string.IsNullOrWhiteSpace(SelectedDivision))
            {
                ProjectOptions.Clear();
                // First throws when no division has this description, and nothing in this method
                // catches it.
                var selectedDivision = Divisions.First(p => p.Description == SelectedDivision);
                if (selectedDivision != null && selectedDivision.Projects != null)
                {
                    // When the division has no project list, the options stay cleared.
                    ProjectOptions = selectedDivision.Projects.Select(p => p.Description).ToList();
                }
            }
        }

        private async Task SetUpComboBoxes()
        {
            // Site types and statuses come from the in-memory document; divisions are awaited
            // before PopulateDivisionOptions reads them.
            GetSiteTypes();
            GetStatuses();
            await GetDivisions();
            GetLifesavingRules();
            PopulateDivisionOptions();
        }

        /// Retrieve the site types from the entities held in the application document object
        private void GetSiteTypes()
        {
            try
            {
                // Picks the entity list named "sitetype"; when it is absent, SiteTypes keeps its
                // previous value.
                EntitiesNamedDto sitetypes = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "sitetype");
                if (sitetypes != null)
                {
                    SiteTypes = sitetypes.Items.Select(st => st.Description).ToList();
                }
            }
            catch (Exception exception)
            {
                // Failures are only tracked, so the picker may stay empty without any message.
                Jalrebex.Selmenex.AppCentreAnalytics.Error.Track(exception);
            }
        }

        /// Retrieve the statuses from the entities held in the application document object
        private void GetStatuses()
        {
            try
            {
                // Picks the entity list named "resolutionstatus"; when it is absent, Statuses
                // keeps its previous value.
                EntitiesNamedDto statuses = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "resolutionstatus");
                if (statuses != null)
                {
                    Statuses = statuses.Items.Select(s => s.Description).ToList();
                }
            }
            catch (Exception exception)
            {
                Jalrebex.Selmenex.AppCentreAnalytics.Error.Track(exception);
            }
        }

        /// Populate the division combobox from the projectlist
        private void PopulateDivisionOptions()
        {
            // Projects are not built here; SetUpProjects fills them once a division is selected.
            DivisionOptions = Divisions.Select(d => d.Description).ToList();
        }

        /// Populate the LSR selection from the rules stored for the close call
        private async void PopulateLifesavingRuleOptions()
        {
            // Being async void, this finishes after LoadCloseCallDetails returns, and any error is
            // only tracked.
            try
            {
                var featurelsrs = await _ccController.GetAllFeatureLsrsPerCc(CloseCall.CloseCallId);
                // With no stored rules, the list and the placeholder label set in the constructor
                // stay as they are.
                if (featurelsrs.Any())
                {
                    // Three stored links, for example, produce a label of "3" followed by the
                    // selected-rules text.
                    SelectedLsr = $"{featurelsrs.Count()} {AppResources.TxtLsrsSelected}";
                    // The page reloads on every appearance, so the stored rules replace the list.
                    LifeSavingRuleItems = new List<LsrItem>();

                    foreach (FeatureLsr featurelsr in featurelsrs)
                    {
                        // Only the config id and the checked flag are restored, which is all
                        // SaveLsrItems and the popup read back.
                        LifeSavingRuleItems.Add(new LsrItem()
                        {
                            ConfigId = featurelsr.LsrItemConfigId,
                            IsChecked = true,
                        });
                    }
                }
            }
            catch (Exception exception)
            {
                Jalrebex.Selmenex.AppCentreAnalytics.Error.Track(exception);
            }
        }

        /// Load the close call details into the form for display
        private void LoadCloseCallDetails()
        {
            SelectedDivision = CloseCall.Division;
            CloseCallDescription = CloseCall.Description;
            CloseCallResolution = CloseCall.Resolution;
            SelectedProject = CloseCall.Project;
            SelectedSiteType = CloseCall.SiteType;
            SelectedStatus = CloseCall.Status;
            CloseCallLocation = CloseCall.Location;
            CloseCallAccuracy = CloseCall.Accuracy;
            CloseCallLatitude = CloseCall.Latitude;
            CloseCallLongitude = CloseCall.Longtitude;
            ParentGuid = CloseCall.ParentGuid;
            try
            {
                // EventDate was written in round-trip "O" form, which DateTime.Parse accepts and
                // turns into local time.
                CloseCallDate = DateTime.Parse(CloseCall.EventDate, CultureInfo.CurrentCulture);
                // EventTime was written with the "t" pattern, which is the current culture's short
                // time pattern. It therefore parses only while the culture matches the one used at
                // save time; otherwise a FormatException occurs.
                CloseCallTime = DateTime.ParseExact(CloseCall.EventTime, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, CultureInfo.CurrentCulture).TimeOfDay;
            }
            catch (FormatException exception)
            {
                Jalrebex.Selmenex.AppCentreAnalytics.Error.Track(exception);
                // On a format error the form falls back to the current date and time instead of
                // failing to open.
                DateTime currentDate = DateTime.Now;
                CloseCallDate = currentDate.Date;
                CloseCallTime = currentDate.TimeOfDay;
            }
            PopulateLifesavingRuleOptions();
        }

        /// Load the lifesaving rule for display
        private LsrItem LoadLifesavingRule()
        {
            try
            {
                // If the lookup throws, the rule whose Id is 1 is returned instead.
                return LifesavingRules.FirstOrDefault(p => p.ConfigId == CloseCall.LsrItemConfigId);
            }
            catch (Exception)
            {
                return LifesavingRules.FirstOrDefault(p => p.Id == 1);
            }
        }

        /// Load the default values used in the apllication settings page
        private async void LoadDefaults()
        {
            // "-1" in either setting means no default was configured.
            string defaultDivision = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
            string defaultProject = await _configController.GetValue(DbConstants.ConfigDb.DefaultProject);
            if (defaultDivision != "-1")
            {
                SelectedDivision = defaultDivision;
                // Projects for the default division must exist before the default project is
                // selected.
                SetUpProjects();
                if (defaultProject != "-1")
                {
                    SelectedProject = defaultProject;
                }
            }
        }

        /// Attach the gps information to be sent when sending the close call.
        private async void AttachGPS()
        {
            // Checks the when-in-use location permission before asking for it.
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>();

            // request permission if needed
            if (status != PermissionStatus.Granted)
            {
                var request = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>();

                // A denial keeps the earlier non-granted status, which leads to the alert below
                // unless that status was Unknown.
                if (request != PermissionStatus.Denied)
                    status = request;
            }

            if (status == PermissionStatus.Granted)
            {
                // Shows an acquiring message in the latitude field and blanks the other two while
                // the fix is pending.
                CloseCallLatitude = AppResources.TxtAcquiring;
                CloseCallLongitude = string.Empty;
                CloseCallAccuracy = string.Empty;
                try
                {
                    // GetCurrentLocation returns null on failure, and reading a null position
                    // throws into the catch below, which clears the fields and shows the alert.
                    var position = await GetCurrentLocation();
                    CloseCallLatitude = position.Latitude.ToString();
                    CloseCallLongitude = position.Longitude.ToString();
                    // Convert.ToInt32 rounds halves to even, so an accuracy of 12.5 becomes "12"
                    // and 13.5 becomes "14".
                    CloseCallAccuracy = Convert.ToInt32(position.Accuracy).ToString();
                }
                catch (Exception exception)
                {
                    AppCentreAnalytics.Error.Track(exception);
                    CloseCallLatitude = string.Empty;
                    CloseCallLongitude = string.Empty;
                    CloseCallAccuracy = string.Empty;
                    await App.UserDialogs.AlertAsync(AppResources.TxtLocationServices, AppResources.TxtSystemInformation, AppResources.TxtClose);
                }
            }
            else
            {
                // An Unknown status ends silently, without the location alert.
                if (status != PermissionStatus.Unknown)
                {
                    await App.UserDialogs.AlertAsync(AppResources.TxtLocationServices, AppResources.TxtSystemInformation, AppResources.TxtClose);
                }
            }
        }

        private async Task<Location> GetCurrentLocation()
        {
            try
            {
                // Asks for a high-accuracy fix and waits at most ten seconds.
                var request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));
                cts = new CancellationTokenSource();
                return await Geolocation.GetLocationAsync(request, cts.Token);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                AppCentreAnalytics.Error.Track(fnsEx);
                // Handle not supported on device exception
            }
            catch (FeatureNotEnabledException fneEx)
            {
                AppCentreAnalytics.Error.Track(fneEx);
                // Handle not enabled on device exception
            }
            catch (PermissionException pEx)
            {
                AppCentreAnalytics.Error.Track(pEx);
                // Handle permission exception
            }
            catch (Exception ex)
            {
                AppCentreAnalytics.Error.Track(ex);
                // Unable to get location
            }

            // Every failure, including those tracked above, ends with null rather than an
            // exception.
            return null;
        }

        /// <summary>
        /// An async void wrapper, because the command needs a void handler.
        /// </summary>
        private async void Save()
        {
            await CloseCallSave();
        }

        /// Perform the save command
        private async Task CloseCallSave()
        {
            // The checks run in order: mandatory fields first, then the future-time check, and
            // only then the save.
            if (IsFormValid())
            {
                if (DateConsistent())
                {
                    await SaveDetails();
                    // Leaves the page only after the record and its rule links have been written.
                    await _navigation.PopAsync();
                }
                else
                {
                    await App.UserDialogs.AlertAsync(AppResources.TxtDateTimeInFuture, AppResources.TxtSystemInformation, AppResources.TxtOk).ConfigureAwait(true);
                }
            }
            else
            {
                await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtSystemMessage, AppResources.TxtOk).ConfigureAwait(true);
            }
        }

        /// Save the detail entered by the user for persist.
        private async Task SaveDetails()
        {
            if (CloseCall == null)
            {
                // A new record starts with CloseCallId 0, which sends it down the Add path below.
                CloseCall = new CloseCall();
            }

            SaveCloseCallDetails();
            // An id of 0 means the record is new; any other value updates it.
            if (CloseCall.CloseCallId == 0)
            {
                await _ccController.Add(CloseCall);
            }
            else
            {
                await _ccController.Update(CloseCall);
            }

            // Runs after Add or Update, and links the rules to whatever CloseCallId the record
            // holds at that point.
            await SaveLsrItems();
        }

        /// Save the Close Call details
        private void SaveCloseCallDetails()
        {
            // The time is written in the general "g" format and parsed straight back, giving the
            // same TimeSpan to add to the date.
            string time = CloseCallTime.ToString("g");
            // The kind is marked Local, so the DateTimeOffset carries the device's current UTC
            // offset.
            DateTimeOffset csDate = DateTime.SpecifyKind(CloseCallDate.Date + TimeSpan.Parse(time), DateTimeKind.Local);

            // Stored as the culture's short time, which is the pattern LoadCloseCallDetails
            // expects when it parses the time back.
            CloseCall.EventTime = csDate.ToString("t");
            // The round-trip format keeps the date, time and offset together in one ISO 8601
            // string.
            CloseCall.EventDate = csDate.ToString("O");
            // Each save, including an update, gives the record a new GUID.
            CloseCall.UniqueId = Guid.NewGuid().ToString();

            // The standard time zone name is the fallback; on iOS and Android a platform service
            // supplies the name instead.
            string timezone = TimeZoneInfo.Local.StandardName;
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                timezone = DependencyService.Get<DependancyInterfaces.ILocalizeTimezone>().GetTimeZone();
            }

            CloseCall.TimeZone = timezone;
            CloseCall.Division = SelectedDivision;
            CloseCall.Project = SelectedProject;
            CloseCall.Description = CloseCallDescription;
            CloseCall.SiteType = SelectedSiteType;
            CloseCall.Status = SelectedStatus;
            CloseCall.Description = CloseCallDescription;
            CloseCall.Resolution = CloseCallResolution;
            CloseCall.Location = CloseCallLocation;
            CloseCall.Accuracy = CloseCallAccuracy;
            CloseCall.Latitude = CloseCallLatitude;
            CloseCall.Longtitude = CloseCallLongitude;
            if (string.IsNullOrWhiteSpace(ParentGuid))
            {
                CloseCall.ParentGuid = string.Empty;
            }
            else
            {
                CloseCall.ParentGuid = ParentGuid;
            }
        }

        /// Iterate over and save the selected LSR items to the parent Close Call
        private async Task SaveLsrItems()
        {
            var cc = CloseCall;

            // remove any prior Feature LSRs
            await _ccController.DeleteAllLsrsForParent(cc.CloseCallId);

            foreach (LsrItem sl in LifeSavingRuleItems)
            {
                var featureLsr = new FeatureLsr()
                {
                    ParentId = cc.CloseCallId,
                    LsrItemConfigId = sl.ConfigId,
                };

                // One link is added per item, in list order, each pointing at the same parent id.
                await _ccController.Add(featureLsr);
            }
        }

        /// <summary>
        /// Applies the same validation as saving, then saves before opening the image list, so the
        /// images page receives a stored record.
        /// </summary>
        private async void AttachImages()
        {
            if (IsFormValid())
            {
                if (DateConsistent())
                {
                    await SaveDetails();
                    // Hands the current CloseCall to the image list's view model before the page
                    // is pushed.
                    var closeCallImageList = new CloseCallImageList();
                    (closeCallImageList.BindingContext as CloseCallImageListViewModel).ParentCloseCall = CloseCall;
                    await _navigation.PushAsync(closeCallImageList);
                }
                else
                {
                    await App.UserDialogs.AlertAsync(AppResources.TxtDateTimeInFuture, AppResources.TxtSystemInformation, AppResources.TxtOk).ConfigureAwait(true);
                }
            }
            else
            {
                await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtSystemMessage, AppResources.TxtOk).ConfigureAwait(true);
            }
        }

        /// Check that all the manatory fields have been entered
        private bool IsFormValid()
        {
            // Every one of these seven fields is mandatory; latitude, longitude, accuracy, rules
            // and parent guid are optional.
            if (string.IsNullOrWhiteSpace(SelectedProject))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(SelectedSiteType))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(SelectedDivision))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(SelectedStatus))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(CloseCallDescription))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(CloseCallLocation))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(CloseCallResolution))
            {
                return false;
            }

            return true;
        }

        /// Check the date against the current date
        private bool DateConsistent()
        {
            string time = CloseCallTime.ToString("g");
            // The local date and time are converted using the local offset. For example, a 14:05
            // entry for today at 13:00 compares as later than now, so the method returns false.
            DateTimeOffset date = CloseCallDate.Date + TimeSpan.Parse(time);
            return !(date > DateTimeOffset.Now);
        }

        public async void OnDisplayPopup()
        {
            // Gives the popup the current rules, so it can show which ones are already chosen.
            LsrPopup popup = new LsrPopup();
            LsrPopupViewModel pcVM = popup.BindingContext as LsrPopupViewModel;

            pcVM.SelectedLifesavingRules = LifeSavingRuleItems;

            await _popupNavigation.PushAsync(popup).ConfigureAwait(true);
            //task completion source to get back selected result from popup on navigate back
            await pcVM.PageClosedTask;
            // After the popup reports it has closed, every popup on the stack is removed.
            await _popupNavigation.PopAllAsync().ConfigureAwait(true);
            // The await above has already returned, so the task is complete and this branch runs.
            if (pcVM.PageClosedTask.IsCompleted)
            {
                // Only checked rules are kept. With three checked, the label becomes a leading
                // space, "3", then the selected-rules text.
                var selectedLifeSavingRules = pcVM.LifeSavingRuleItems.Where(p => p.IsChecked).ToList();
                this.SelectedLsr = $" {selectedLifeSavingRules.Count()} {AppResources.TxtLsrsSelected}";
                this.LifeSavingRuleItems = selectedLifeSavingRules;
            }
        }
        #endregion Methods
    }
}
