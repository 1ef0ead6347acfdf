/*
 * Backs the page that edits one safety brief, copying values between a stored SafetyBrief row and
 * bindable properties. Initialize first runs Configure to fill the division, site type and rule
 * pick lists. It then either copies an existing brief into the properties or fills defaults from
 * config. Save writes the properties back, stamps the event time with the local offset and a time
 * zone name, adds or updates the row, and then replaces the brief's life-saving rule links. The
 * save and images commands validate the form first, and the images command saves before opening
 * the image list, which reads the brief's Id. LifeSavingRuleItems is shared between the rule
 * popup, the loader and SaveLsrItems.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Jalrebex.Selmenex.View.Popups;
using Jalrebex.Selmenex.View.SafetyBrief;
using Jalrebex.Selmenex.ViewModel.Popups;
using Jalrebex.Selmenex.ViewModel.SafetyBrief;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.SafetyBrief
{
    /// <summary>
    /// Edit screen for one safety brief; SafetyBrief stays null until Save creates it, so every
    /// method that reads it must handle the new-brief case.
    /// </summary>
    public class SafetyBriefDetailViewModel : ProjectBaseViewModel
    {
        private Domain.Sqlite.SafetyBrief _safetyBrief;
        private List<string> _sitetypes;
        private List<string> _divisionProjects;
        private string _division;
        private string _project;
        private string _description;
        private List<string> _allDivisions;
        private readonly INavigation _navigation;
        private TimeSpan _eventTime;
        private DateTime _eventDate;
        private string _siteType;
        private string _location;
        private string _parentGuid;
        private string _selectedLsr;

        private int _numberBriefed;
        private string _additionalModerator;
        private string _latitude;
        private string _longitude;
        private string _accuracy;
        /// <summary>
        /// Holds the selected rules. A stored brief loads one checked item per stored link,
        /// carrying only ConfigId. After the popup closes, the list holds only the items left
        /// checked. SaveLsrItems writes one link for every entry.
        /// </summary>
        private List<LsrItem> _lifeSavingRuleOptions;
        private Command _safetyBriefSaveCommand;
        private Command _safetyBriefImgListCommand;
        private Command _displayPopup;
        private Command _addGPSCommand;
        CancellationTokenSource cts;

        private readonly ISafetyBriefController _sbController;
        private readonly IConfigController _configController;
        private readonly IPopupNavigation _popupNavigation;
        /// <summary>
        /// The controllers come from the static service provider. The lists start empty so bindings
        /// never see null before Configure runs. SelectedLsr shows the please-select text until
        /// rules are loaded or chosen. nav is the stack that Save pops and the images command
        /// pushes onto.
        /// </summary>
        public SafetyBriefDetailViewModel(INavigation nav)
        {
            _sbController = StartUp.ServiceProvider.GetService<ISafetyBriefController>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();

            AllDivisions = new List<string>();
            SiteTypes = new List<string>();
            DivisionProjects = new List<string>();
            LifeSavingRuleItems = new List<LsrItem>();
            _navigation = nav;
            SelectedLsr = AppResources.TxtPleaseSelect;
            _popupNavigation = PopupNavigation.Instance;
        }

        public Command DisplayPopup
        {
            // Each command is created on first read and cached, so every binding gets the same
            // instance.
            get { return _displayPopup ?? (_displayPopup = new Command(OnDisplayPopup)); }
        }

        public TimeSpan EventTime
        {
            get => _eventTime;
            set
            {
                _eventTime = value;
                OnPropertyChanged("EventTime");
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }
        public DateTime EventDate
        {
            get => _eventDate;
            set
            {
                _eventDate = value;
                OnPropertyChanged("EventDate");
            }
        }
        public Domain.Sqlite.SafetyBrief SafetyBrief
        {
            get => _safetyBrief;
            set
            {
                // Reference equality: assigning the same object again raises no change
                // notification.
                if (_safetyBrief == value)
                {
                    return;
                }

                _safetyBrief = value;
                OnPropertyChanged("SafetyBrief");
            }
        }

        public string Division
        {
            get => _division;
            set
            {
                _division = value;
                OnPropertyChanged("Division");
            }
        }

        public string Project
        {
            get => _project;
            set
            {
                _project = value;
                OnPropertyChanged("Project");
            }
        }

        public List<string> AllDivisions
        {
            get => _allDivisions;
            set
            {
                _allDivisions = value;
                OnPropertyChanged("AllDivisions");
            }
        }

        public List<string> DivisionProjects
        {
            get => _divisionProjects;
            set
            {
                _divisionProjects = value;
                OnPropertyChanged("DivisionProjects");
            }
        }

        public List<string> SiteTypes
        {
            get => _sitetypes;
            set
            {
                // Same reference check as SafetyBrief, so reassigning the current list does not
                // notify.
                if (_sitetypes == value)
                {
                    return;
                }

                _sitetypes = value;
                OnPropertyChanged("SiteTypes");
            }

        }

        public string SiteType
        {
            get => _siteType;
            set
            {
                _siteType = value;
                OnPropertyChanged("SiteType");
            }

        }

        public string Location
        {
            get => _location;
            set
            {
                _location = value;
                OnPropertyChanged("Location");
            }
        }

        public string ParentGuid
        {
            get => _parentGuid;
            set
            {
                _parentGuid = value;
                OnPropertyChanged("ParentGuid");
            }
        }

        public string SelectedLsr
        {
            get => _selectedLsr;
            set
            {
                _selectedLsr = value;
                OnPropertyChanged("SelectedLsr");
            }
        }

        public int NumberBriefed
        {
            get => _numberBriefed;
            set
            {
                _numberBriefed = value;
                OnPropertyChanged("NumberBriefed");
            }
        }

        public string AdditionalModerator
        {
            get => _additionalModerator;
            set
            {
                _additionalModerator = value;
                OnPropertyChanged("AdditionalModerator");
            }
        }

        public string Latitude
        {
            get => _latitude;
            set
            {
                _latitude = value;
                OnPropertyChanged("Latitude");
            }
        }


        public string Longitude
        {
            get => _longitude;
            set
            {
                _longitude = value;
                OnPropertyChanged("Longitude");
            }
        }

        public string Accuracy
        {
            get => _accuracy;
            set
            {
                _accuracy = value;
                OnPropertyChanged("Accuracy");
            }
        }

        public List<LsrItem> LifeSavingRuleItems
        {
            get => _lifeSavingRuleOptions;
            set
            {
                _lifeSavingRuleOptions = value;
                OnPropertyChanged("LifeSavingRuleItems");
            }
        }

        /// <summary>
        /// Order matters: divisions must be loaded before PopulateDivisions copies their
        /// descriptions.
        /// </summary>
        public async Task Configure()
        {
            await GetDivisions();
            await PopulateDivisions();
            GetLifesavingRules();
            // Runs last and synchronously; a failure inside it is tracked and does not stop
            // Configure.
            PopulateSiteTypes();
        }

        private void PopulateSiteTypes()
        {
            try
            {

                // Looks up the entity list named "sitetype" in the application document. If it is
                // absent, SiteTypes keeps its current value, which starts as an empty list.
                var entitiesNamedDto =
                    App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "sitetype");

                if (entitiesNamedDto != null)
                    SiteTypes = entitiesNamedDto.Items.Select(st => st.Description).ToList();
            }
            catch (Exception e)
            {
                Error.Track(e);
            }
        }

        /// <summary>
        /// Rebuilds the project list for the chosen Division; with no match the list stays empty.
        /// </summary>
        public void SetUpProjects()
        {
            // With no divisions loaded, the method does nothing, so DivisionProjects keeps
            // whatever it held before.
            if (Divisions.Any())
            {
                // The old list is cleared first, so a Division with no matching description leaves
                // an empty list. The first division whose Description equals Division wins.
                // Example: Division "North" matching a division with projects "A" and "B" gives
                // ["A", "B"].
                DivisionProjects.Clear();

                var d = Divisions.FirstOrDefault(p => p.Description == Division);
                if (d != null)
                {
                    DivisionProjects = d.Projects.Select(p => p.Description).ToList();
                }
            }
        }

        /// <summary>
        /// async void: callers cannot await it, so Division and Project may be set after Initialize
        /// returns.
        /// </summary>
        public async void SetupDefaults()
        {
            // Date and time both take the same moment, so a new brief opens at the current date
            // and time.
            var now = DateTime.Now;
            EventDate = now;
            EventTime = now.TimeOfDay;
            var division = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
            var defaultProject = await _configController.GetValue(DbConstants.ConfigDb.DefaultProject);

            // "-1" from config means no default. The project default is applied only when a
            // division default exists, and only after SetUpProjects has built that division's
            // project list.
            if (division != "-1")
            {
                Division = division;
                SetUpProjects();
                if (defaultProject != "-1")
                {
                    Project = defaultProject;
                }
            }
        }

        private async Task PopulateDivisions()
        {
            // Keeps the order of Divisions. Assigning a new list, rather than filling the old one,
            // raises the AllDivisions change.
            var divs = new List<string>();

            foreach (var d in Divisions)
            {
                divs.Add(d.Description);
            }

            AllDivisions = divs;
        }

        public async Task Initialize()
        {
            // Configure runs first so the pick lists already exist when Division, SiteType and
            // Project are assigned below.
            await Configure();

            if (SafetyBrief != null)
            {
                // Division and Project are copied directly; this path does not call SetUpProjects,
                // so DivisionProjects is not rebuilt here.
                Division = SafetyBrief.Division;
                SiteType = SafetyBrief.SiteType;
                Location = SafetyBrief.Location;

                Project = SafetyBrief.Project;

                Description = SafetyBrief.Description;
                NumberBriefed = SafetyBrief.NumberBriefed;
                AdditionalModerator = SafetyBrief.AdditionalModerator;
                Accuracy = SafetyBrief.Accuracy;
                Latitude = SafetyBrief.Latitude;
                // The stored row's property is spelled Longtitude and maps onto Longitude here.
                Longitude = SafetyBrief.Longtitude;

                try
                {
                    // A bad stored date or time falls back to now, so an edited brief can silently
                    // take the current time.
                    EventDate = DateTime.Parse(SafetyBrief.EventDate, CultureInfo.CurrentCulture);
                    // Only TimeOfDay of the parsed value is kept; the date part that ParseExact
                    // fills in is discarded.
                    EventTime = DateTime.ParseExact(SafetyBrief.EventTime, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, CultureInfo.CurrentCulture).TimeOfDay;
                }
                catch (FormatException e)
                {
                    Error.Track(e);
                    // The fallback takes the date and the time from the same moment, so the pair
                    // stays consistent.
                    var n = DateTime.Now;
                    EventDate = n.Date;
                    EventTime = n.TimeOfDay;
                }

                //Show all selected lifesaving rules
                PopulateLifeSavingRuleOptions();
            }
            else
            {
                // A new brief has no stored values, so the form gets defaults instead.
                SetupDefaults();
            }

        }

        /// <summary>
        /// async void and not awaited; the list is refilled from storage, as Initialize runs again
        /// whenever the page reappears.
        /// </summary>
        private async void PopulateLifeSavingRuleOptions()
        {
            try
            {
                // Loads the stored rule links for this brief's Id. Each link becomes a checked
                // LsrItem. Example: three links give SelectedLsr "3" followed by the selected
                // text, and three items.
                var allLsrs = await _sbController.GetAllFeatureLsrsPerSb(SafetyBrief.Id);
                LifeSavingRuleItems.Clear();
                if (allLsrs.Any())
                {
                    SelectedLsr = $"{allLsrs.Count()} {AppResources.TxtLsrsSelected}";

                    foreach (var l in allLsrs)
                    {
                        LifeSavingRuleItems.Add(new LsrItem()
                        {
                            ConfigId = l.LsrItemConfigId,
                            IsChecked = true
                        });
                    }
                }
                else
                {
                    // With no stored links, the list stays empty and SelectedLsr keeps its current
                    // text.
                    return;
                }
            }
            catch (Exception e)
            {
                Error.Track(e);
            }
        }

        public async Task Save()
        {
            // A newly created row has Id 0, which sends it down the Add branch below.
            if (SafetyBrief == null) SafetyBrief = new Domain.Sqlite.SafetyBrief();

            var eventTime = EventTime.ToString("g");

            // EventTime is formatted with "g" and parsed back, so seconds survive and any fraction
            // of a second is dropped before the date is added. Example: 09:05:30.250 becomes
            // 09:05:30.
            var eventTimeAndDate = EventDate.Date + TimeSpan.Parse(eventTime);
            // The combined value is marked Local so the stored offset is the device's current
            // offset rather than UTC.
            var theTimeOffset = new DateTimeOffset(DateTime.SpecifyKind(eventTimeAndDate, DateTimeKind.Local));

            // EventTime is written with the current culture's short time pattern; Initialize
            // parses it back with that same pattern, so a change of device culture between save
            // and load ends in the FormatException fallback.
            SafetyBrief.EventTime = theTimeOffset.ToString("t");
            // The round-trip "O" form keeps the offset, for example
            // 2021-03-04T09:05:30.0000000+01:00.
            SafetyBrief.EventDate = theTimeOffset.ToString("O");
            SafetyBrief.Location = Location;
            // A fresh UniqueId is assigned on every save, including updates of an existing brief.
            SafetyBrief.UniqueId = Guid.NewGuid().ToString();
            SafetyBrief.SiteType = SiteType;
            SafetyBrief.Description = Description;
            SafetyBrief.Latitude = Latitude;
            SafetyBrief.Longtitude = Longitude;
            SafetyBrief.Accuracy = Accuracy;
            SafetyBrief.Division = Division;
            SafetyBrief.NumberBriefed = NumberBriefed;
            SafetyBrief.AdditionalModerator = AdditionalModerator;

            // The default is the .NET standard name of the local zone.
            var tzInfo = System.TimeZoneInfo.Local.StandardName;

            // On phones the zone name comes from the platform service; elsewhere it is the .NET
            // standard name.
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                // Resolves the platform's ILocalizeTimezone implementation through Xamarin's
                // DependencyService.
                tzInfo = DependencyService.Get<ILocalizeTimezone>().GetTimeZone();
            }

            SafetyBrief.TimeZone = tzInfo;

            // "-1" is the config value meaning no default; Division is already assigned above, and
            // Project is only written here when it isn't "-1".
            if (Division != "-1")
            {
                SafetyBrief.Division = Division;
            }

            if (Project != "-1")
            {
                SafetyBrief.Project = Project;
            }

            // Id 0 means the row was never stored; Add is expected to give SafetyBrief its Id
            // before SaveLsrItems uses it as ParentId.
            if (SafetyBrief.Id == 0)
            {
                await _sbController.Add(SafetyBrief);
            }
            else
            {
                await _sbController.Update(SafetyBrief);
            }

            // The links are written after Add or Update, so the brief's Id is available to them as
            // ParentId.
            await SaveLsrItems();
        }

        /// <summary>
        /// Replaces all rule links for this brief: existing rows are deleted first, then one
        /// FeatureLsr is added for each item in the list, so running it twice does not duplicate.
        /// </summary>
        private async Task SaveLsrItems()
        {
            var sb = SafetyBrief;

            // Removes every existing link whose parent is this brief before the current list is
            // written.
            await _sbController.DeleteAllLsrsForParent(sb.Id);

            foreach (var l in LifeSavingRuleItems)
            {
                // Only ParentId and ConfigId are stored, and IsChecked is not. Every item in the
                // list is treated as selected, which is why the list holds only checked rules.
                var fLsr = new FeatureLsr()
                {
                    ParentId = sb.Id,
                    LsrItemConfigId = l.ConfigId,
                };

                await _sbController.Add(fLsr);
            }

        }

        /// <summary>
        /// Returns false when the chosen date and time lie after now; equal to now counts as
        /// consistent.
        /// </summary>
        public bool DateConsistent()
        {
            var eventTime = EventTime.ToString("g");
            var eventTimeAndDate = EventDate.Date + TimeSpan.Parse(eventTime);
            // Date plus TimeSpan keeps EventDate's Kind, and DateTimeOffset takes the local offset
            // for both Local and Unspecified kinds. Example: 10:00 today checked at 09:30 returns
            // false.
            var theTimeOffset = new DateTimeOffset(eventTimeAndDate);
            return theTimeOffset > DateTimeOffset.Now ? false : true;
        }

        /// <summary>
        /// Requires five text fields, and all five must be set, so their order does not matter.
        /// NumberBriefed, AdditionalModerator, the coordinates and the rules are optional. A
        /// whitespace-only value passes, because only null or empty is rejected.
        /// </summary>
        public bool IsFormValid()
        {
            if (string.IsNullOrEmpty(Project))
            {
                return false;
            }

            if (string.IsNullOrEmpty(Division))
            {
                return false;
            }

            if (string.IsNullOrEmpty(Location))
            {
                return false;
            }

            if (string.IsNullOrEmpty(Description))
            {
                return false;
            }

            if (string.IsNullOrEmpty(SiteType))
            {
                return false;
            }

            return true;
        }

        public Command AddGPS
        {
            get { return _addGPSCommand ?? (_addGPSCommand = new Command(AttachGPS)); }
        }


        public Command SafetyBriefSaveCommand
        {
            get { return _safetyBriefSaveCommand ?? (_safetyBriefSaveCommand = new Command(ToolbarSaveButton_OnClicked)); }
        }
        public Command SafetyBriefImgListCommand
        {
            get { return _safetyBriefImgListCommand ?? (_safetyBriefImgListCommand = new Command(ToolbarImagesButton_OnClicked)); }
        }


        /// <summary>
        /// Checks validity, then that the date is not in the future, then saves and pops the page.
        /// Either failed check shows an alert and stays on the page.
        /// </summary>
        private async void ToolbarSaveButton_OnClicked()
        {
            if (IsFormValid())
            {
                if (DateConsistent())
                {
                    await Save();
                    await _navigation.PopAsync();
                }
                else
                {
                    await App.UserDialogs.AlertAsync(AppResources.TxtDateTimeInFuture, AppResources.TxtSystemInformation,
                        AppResources.TxtOk);
                }
            }
            else
            {
                await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtSystemMessage,
                    AppResources.TxtOk);
            }

        }

        /// <summary>
        /// Saves before pushing so the image list gets a brief with an Id; this path skips the
        /// future-date check. The page's BindingContext is cast to SafetyBriefImageListViewModel to
        /// hand over the brief.
        /// </summary>
        public async void ToolbarImagesButton_OnClicked()
        {
            if (IsFormValid())
            {
                await Save();

                var sbImageList = new SafetyBriefImageList();
                (sbImageList.BindingContext as SafetyBriefImageListViewModel).ParentSafetyBrief = SafetyBrief;

                await _navigation.PushAsync(sbImageList);
            }
            else
            {
                await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtSystemInformation,
                    AppResources.TxtOk);
            }
        }


        /// <summary>
        /// Waits until the popup signals closing, then keeps only the checked rules as the new
        /// selection.
        /// </summary>
        public async void OnDisplayPopup()
        {

            var p = new LsrPopup();

            var nVM = p.BindingContext as LsrPopupViewModel;

            // The popup's view model receives the current selection as its starting state.
            nVM.SelectedLifesavingRules = LifeSavingRuleItems;

            await _popupNavigation.PushAsync(p);

            // Execution continues only once the popup signals it has closed; all popups are then
            // removed.
            await nVM.PageClosedTask;

            await _popupNavigation.PopAllAsync();

            if (nVM.PageClosedTask.IsCompleted)
            {
                // Keeps only the items the popup left checked. Example: five rules with two
                // checked give SelectedLsr " 2" followed by the selected text, and a two-item
                // list.
                var checkedLifeSavingRules = nVM.LifeSavingRuleItems.Where(r => r.IsChecked).ToList();
                SelectedLsr = $" {checkedLifeSavingRules.Count()} {AppResources.TxtLsrsSelected}";
                LifeSavingRuleItems = checkedLifeSavingRules;
            }
        }

        /// <summary>
        /// A request result of Denied leaves the earlier status in place; Unknown shows no alert.
        /// </summary>
        private async void AttachGPS()
        {
            // The permission is requested only when the current status is not already Granted.
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

            if (status != PermissionStatus.Granted)
            {
                var permissionStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                if (permissionStatus != PermissionStatus.Denied)
                {
                    status = permissionStatus;
                }
            }

            if (status == PermissionStatus.Granted)
            {
                // Shows a placeholder while the fix is acquired; the values are cleared again if
                // it fails.
                Latitude = AppResources.TxtAcquiring;
                Longitude = string.Empty;
                Accuracy = string.Empty;

                try
                {
                    // GetCurrentLocation returns null on failure, so reading Latitude throws and
                    // lands in the catch.
                    var location = await GetCurrentLocation();
                    // Coordinates use the current culture's number format, so the decimal
                    // separator follows the device setting.
                    Latitude = location.Latitude.ToString();
                    Longitude = location.Longitude.ToString();
                    // Accuracy is rounded to whole units, for example 12.6 becomes 13.
                    Accuracy = Convert.ToInt32(location.Accuracy).ToString();
                }
                catch (Exception e)
                {
                    Error.Track(e);
                    Latitude = string.Empty;
                    Longitude = string.Empty;
                    Accuracy = string.Empty;
                    await App.UserDialogs.AlertAsync(AppResources.TxtLocationServices,
                            AppResources.TxtSystemInformation,
                            AppResources.TxtClose);
                }
            }
            else if (status != PermissionStatus.Unknown)
            {
                // Reached for any final status other than Granted or Unknown, such as Denied or
                // Restricted.
                await App.UserDialogs.AlertAsync(AppResources.TxtLocationServices,
                    AppResources.TxtSystemInformation,
                    AppResources.TxtClose);
            }
        }

        /// <summary>
        /// Every exception is passed to Error.Track and swallowed, so callers see only a location
        /// or null.
        /// </summary>
        async Task<Location> GetCurrentLocation()
        {
            try
            {
                // High accuracy with a 10 second timeout; the token source is replaced on each
                // call.
                var request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));
                cts = new CancellationTokenSource();
                var location = await Geolocation.GetLocationAsync(request, cts.Token);
                return location;
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                Error.Track(fnsEx);
            }
            catch (FeatureNotEnabledException fneEx)
            {
                Error.Track(fneEx);
            }
            catch (PermissionException pEx)
            {
                Error.Track(pEx);
            }
            catch (Exception e)
            {
                Error.Track(e);
            }

            return null;
        }
    }
}
