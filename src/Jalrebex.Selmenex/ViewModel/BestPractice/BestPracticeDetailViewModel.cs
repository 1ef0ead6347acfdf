/*
 * Backs the page that creates or edits one best practice record. Initialize awaits Configure to
 * fill the division, site type and life-saving rule pickers, then either copies an existing
 * BestPractice into the bound properties or applies defaults for a new one. The save command
 * checks IsFormValid and DateConsistent before Save writes the record through the best practice
 * controller and rewrites its life-saving rule links. The images command saves first and then
 * hands the saved entity to the image list page. The popup command lets the user pick rules that
 * replace LifeSavingRuleItems. Date and time are held apart in EventDate and EventTime and are
 * combined only when saving or checking.
 */
using Acr.UserDialogs;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.BestPractice
{
    public class BestPracticeDetailViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Null until the list page assigns an existing record, and Save creates one when it is
        /// still null, so null here means a new item.
        /// </summary>
        private Domain.Sqlite.BestPractice _bestPractice;
        private List<string> _sitetypes;
        private List<string> _divisionProjects;
        private string _division;
        private string _project;
        private string _description;
        private List<string> _allDivisions;
        private INavigation _navigation;
        private TimeSpan _eventTime;
        private DateTime _eventDate;
        private string _siteType;
        private string _location;
        private string _parentGuid;
        private string _selectedLsr;
        private List<LsrItem> _lifeSavingRuleOptions;

        private Command _bestPracticeSaveCommand;
        private Command _bestPracticeImgListCommand;
        private Command _displayPopup;
        
        private IBestPracticeController _bpController;
        private IConfigController _configController;
        private readonly IPopupNavigation _popupNavigation;

        /// <summary>
        /// Controllers come from the app's service provider. The lists start empty rather than null
        /// so pickers can bind before Configure runs. The rule summary starts at the please-select
        /// text, which stays until rules are loaded or picked.
        /// </summary>
        public BestPracticeDetailViewModel(INavigation nav)
        {
            _bpController = StartUp.ServiceProvider.GetService<IBestPracticeController>();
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
            get { return _displayPopup ?? (_displayPopup = new Command(OnDisplayPopup)); }
        }

        public TimeSpan EventTime
        {
            get { return _eventTime; }
            set
            {
                _eventTime = value;
                OnPropertyChanged("EventTime");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public DateTime EventDate
        {
            get { return _eventDate; }
            set
            {
                _eventDate = value;
                OnPropertyChanged("EventDate");
            }
        }

        public Domain.Sqlite.BestPractice BestPractice
        {
            get { return _bestPractice; }
            set
            {
                // Assigning the same reference again raises no change notification.
                if (_bestPractice == value)
                    return;

                _bestPractice = value; OnPropertyChanged("BestPractice");
            }
        }

        public string Division
        {
            get { return _division; }
            set
            {
                _division = value;
                OnPropertyChanged("Division");
            }
        }

        public string Project
        {
            get { return _project; }
            set
            {
                _project = value;
                OnPropertyChanged("Project");
            }
        }

        public List<string> AllDivisions
        {
            get { return _allDivisions; }
            set
            {
                _allDivisions = value;
                OnPropertyChanged("AllDivisions");
            }
        }

        public List<string> DivisionProjects
        {
            get { return _divisionProjects; }
            set
            {
                _divisionProjects = value;
                OnPropertyChanged("DivisionProjects");
            }
        }

        public List<string> SiteTypes
        {
            get { return _sitetypes; }
            set
            {
                if (_sitetypes == value)
                    return;

                _sitetypes = value;
                OnPropertyChanged("SiteTypes");
            }
        }

        public string SiteType
        {
            get { return _siteType; }
            set
            {
                _siteType = value;
                OnPropertyChanged("SiteType");
            }
        }

        public string Location
        {
            get { return _location; }
            set
            {
                _location = value;
                OnPropertyChanged("Location");
            }
        }

        public string ParentGuid
        {
            get { return _parentGuid; }
            set
            {
                _parentGuid = value;
                OnPropertyChanged("ParentGuid");
            }
        }

        public string SelectedLsr
        {
            get { return _selectedLsr; }
            set
            {
                _selectedLsr = value;
                OnPropertyChanged("SelectedLsr");
            }
        }

        public List<LsrItem> LifeSavingRuleItems
        {
            get { return _lifeSavingRuleOptions; }
            set
            {
                _lifeSavingRuleOptions = value;
                OnPropertyChanged("LifeSavingRuleItems");
            }
        }

        /// <summary>
        /// GetDivisions is awaited before PopulateDivisions, which reads Divisions to build the
        /// division picker list.
        /// </summary>
        public async Task Configure()
        {
            await this.GetDivisions();
            await PopulateDivisions();
            GetLifesavingRules();
            PopulateSiteTypes();
        }

        /// <summary>
        /// Populates the site types from the application document's sitetype entity
        /// </summary>
        private void PopulateSiteTypes()
        {
            try
            {

                // Looks the entity up by the exact name "sitetype". When it is absent, SiteTypes
                // keeps its previous list, which is empty after construction.
                var siteTypes = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "sitetype");

                if (siteTypes != null)
                {
                    SiteTypes = siteTypes.Items.Select(st => st.Description).ToList();
                }
            }
            catch (Exception ex)
            {
                // Failures are only tracked, so the page still opens with whatever site types were
                // set before.
                AppCentreAnalytics.Error.Track(ex);
            }
        }

        /// <summary>
        /// The stored rules replace the list (the page reloads on every appearance), each checked
        /// and carrying only its ConfigId. For example, 3 stored rules give "3 " followed by
        /// TxtLsrsSelected.
        /// </summary>
        private async void PopulateLifeSavingRuleOptions()
        {
            try
            {
                // Rules are read by BestPracticeId, so this runs only for an existing record.
                // Initialize calls it without awaiting, so the list and summary can update after
                // Initialize has returned.
                var lsrItems = await _bpController.GetAllFeatureLsrsPerBp(this.BestPractice.BestPracticeId);

                // With no stored rules, SelectedLsr and LifeSavingRuleItems keep their values: the
                // please-select text and an empty list on a fresh page.
                if (lsrItems.Any())
                {
                    SelectedLsr = $"{lsrItems.Count()} {AppResources.TxtLsrsSelected}";
                    // Items are added through the getter after the setter runs, so the change
                    // notification fires once for the new empty list and not for each item.
                    LifeSavingRuleItems = new List<LsrItem>();
                    foreach (var item in lsrItems)
                    {
                        LifeSavingRuleItems.Add(new LsrItem
                        {
                            ConfigId = item.LsrItemConfigId,
                            IsChecked = true
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                AppCentreAnalytics.Error.Track(ex);
            }
        }

        /// <summary>
        /// Populates the projects field based on selection in the division picker
        /// </summary>
        public void SetUpProjects()
        {
            // Divisions comes from the base view model. When it is empty nothing changes,
            // including a project list that was filled earlier.
            if (this.Divisions.Any())
            {
                // The current list is emptied in place before any match is tried. If no division
                // has the selected description, the project list ends up empty and no new change
                // notification is raised.
                DivisionProjects.Clear();
                var item = this.Divisions.FirstOrDefault(p => p.Description == Division);
                if (item != null)
                    DivisionProjects = item.Projects.Select(p => p.Description).ToList();
            }
        }

        /// <summary>
        /// Sets default values if configuration exists for default Project/Division
        /// </summary>
        public async void SetupDefaults()
        {
            // Date and time come from one reading of the clock, so together they form one
            // consistent moment.
            var time = DateTime.Now;
            EventDate = time;
            EventTime = time.TimeOfDay;

            var configDivision = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
            var configProject = await _configController.GetValue(DbConstants.ConfigDb.DefaultProject);

            // A config value of "-1" means no default is stored. SetUpProjects fills the project
            // list before Project is set, and a default project is applied only when a default
            // division exists too.
            if (configDivision != "-1")
            {
                Division = configDivision;
                SetUpProjects();
                
                if(configProject != "-1")
                {
                    Project = configProject;
                }
            }
        }

        /// <summary>
        /// Copies each entry's description from Divisions into a new list, and assigning that fresh
        /// list raises one change notification for the division picker.
        /// </summary>
        private async Task PopulateDivisions()
        {
            var allDivisions = new List<string>();
            foreach (var d in Divisions)
            {
                allDivisions.Add(d.Description);
            }

            AllDivisions = allDivisions;
        }

        public async Task Initialize()
        {
            await Configure();

            // A non-null BestPractice means the page was opened on an existing record, so its
            // stored strings are copied into the bound properties.
            if (BestPractice != null) //Existing item
            {
                Division = BestPractice.Division;
                SiteType = BestPractice.SiteType;
                Location = BestPractice.Location;
                Project = BestPractice.Project;
                Description = BestPractice.Description;
                ParentGuid = BestPractice.ParentGuid;
                try
                {
                    // These formats pair with Save: EventDate is stored in round-trip "O" form and
                    // EventTime in the culture's short time pattern. ParseExact must match that
                    // pattern exactly, so a culture change between save and load can land in the
                    // catch.
                    EventDate = DateTime.Parse(BestPractice.EventDate, CultureInfo.CurrentCulture);
                    EventTime = DateTime.ParseExact(BestPractice.EventTime, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern,
                        CultureInfo.CurrentCulture).TimeOfDay;
                }
                catch (FormatException ex)
                {
                    AppCentreAnalytics.Error.Track(ex);
                    // On a parse failure both fields fall back to the current date and time.
                    var time = DateTime.Now;
                    EventDate = time.Date;
                    EventTime = time.TimeOfDay;
                }

                PopulateLifeSavingRuleOptions();
            }
            else //New Item
            {
                // Also not awaited. It sets EventDate and EventTime to now and reads the default
                // division and project from config.
                SetupDefaults();
            }
        }

        public async Task Save()
        {
            if (BestPractice == null)
                BestPractice = new Domain.Sqlite.BestPractice();

            // Round-trips EventTime through its "g" string. For example, 14:05:30.5 becomes
            // "14:05:30.5" and parses back to the same span, which is then added to the date part
            // of EventDate.
            var eventTimeString = this.EventTime.ToString("g");
            var timeWithFraction = TimeSpan.Parse(eventTimeString);
            
            var fullDate = this.EventDate.Date + timeWithFraction;
            
            // The combined value is marked local, so the offset records the device zone. EventDate
            // keeps the full "O" value, while EventTime keeps only the "t" short time; for
            // example, 14:05:30 is stored as 14:05 in a 24-hour culture, which is what Initialize
            // parses back.
            var dto = new DateTimeOffset(DateTime.SpecifyKind(fullDate, DateTimeKind.Local));

            BestPractice.EventTime = dto.ToString("t");
            BestPractice.EventDate = dto.ToString("O");
            BestPractice.Location = Location;
            // A new unique id is written on every save, whether the record is added or updated.
            BestPractice.UniqueId = Guid.NewGuid().ToString();
            BestPractice.SiteType = SiteType;
            BestPractice.Description = Description;
            // Coordinates and accuracy are saved as empty strings from this page.
            BestPractice.Latitude = string.Empty;
            BestPractice.Longtitude = string.Empty;
            BestPractice.Accuracy = string.Empty;
            BestPractice.Division = Division;
            // The zone name starts as the local standard name and is replaced by the platform
            // service on iOS and Android.
            var tz = TimeZoneInfo.Local.StandardName;

            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                tz = DependencyService.Get<ILocalizeTimezone>().GetTimeZone();
            }

            BestPractice.TimeZone = tz;
            if (Division != "-1")
            {
                BestPractice.Division = Division;
            }
            
            // Project is copied only when it is not "-1". Otherwise the entity keeps whatever
            // Project it already had, which is null on a new record.
            if (Project != "-1")
            {
                BestPractice.Project = Project;
            }
            
            // Blank or whitespace-only parent guids are stored as an empty string rather than
            // null.
            if (string.IsNullOrWhiteSpace(ParentGuid))
            {
                BestPractice.ParentGuid = string.Empty;
            }
            else
            {
                BestPractice.ParentGuid = ParentGuid;
            }

            // An id of 0 marks a record not yet stored, so it is added. Any other id is updated in
            // place.
            if (BestPractice.BestPracticeId == 0)
            {
                await _bpController.Add(BestPractice);
            }
            else
            {
                await _bpController.Update(BestPractice);
            }

            // Runs after the add or update, so the links use the entity's BestPracticeId as it
            // stands at that point.
            await SaveLsrItems();
        }


        private async Task SaveLsrItems()
        {
            var parent = BestPractice;

            // Rules are replaced wholesale: every existing link for this parent is deleted, then
            // one FeatureLsr is added per entry in LifeSavingRuleItems. An empty list therefore
            // leaves the record with no rules.
            await _bpController.DeleteAllLsrsForParent(parent.BestPracticeId);
            foreach (var item in LifeSavingRuleItems)
            {
                var associatedItem = new FeatureLsr
                {
                    ParentId = parent.BestPracticeId,
                    LsrItemConfigId = item.ConfigId,
                };


                await _bpController.Add(associatedItem);

            }
        }

        public bool DateConsistent()
        {
            var eventTimeString = EventTime.ToString("g");

            var timeWithFraction = TimeSpan.Parse(eventTimeString);

            var fullDate = EventDate.Date + timeWithFraction;
            // The implicit conversion applies the local offset to a local or unspecified value, so
            // the combined moment is compared with the device's current time. Any moment after
            // now, even one minute ahead, returns false; equal or earlier returns true.
            DateTimeOffset dto = fullDate;

            if (dto > DateTimeOffset.Now)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// These fields are mandatory
        /// </summary>
        public bool IsFormValid()
        {
            // Each check uses IsNullOrEmpty, so a whitespace-only value passes. ParentGuid, the
            // date, the time and the rule selection are not required.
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

        public Command BestPracticeSaveCommand
        {
            get { return _bestPracticeSaveCommand ?? (_bestPracticeSaveCommand = new Command(ToolbarSaveButton_OnClicked)); }
        }

        public Command BestPracticeImgListCommand
        {
            get { return _bestPracticeImgListCommand ?? (_bestPracticeImgListCommand = new Command(ToolbarImagesButton_OnClicked)); }
        }

        /// <summary>
        /// Required fields are checked first, then the future-date check. The page is popped only
        /// after Save completes, and each failed check shows its own alert and stays on the page.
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
                    await App.UserDialogs.AlertAsync(AppResources.TxtDateTimeInFuture, AppResources.TxtSystemInformation, AppResources.TxtOk);
                }
            }
            else
            {
                await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtSystemMessage, AppResources.TxtOk);
            }

        }
        /// <summary>
        /// Saves without the future-date check, so the image list receives a stored record whose
        /// BestPracticeId it uses for its images.
        /// </summary>
        public async void ToolbarImagesButton_OnClicked()
        {
            if (IsFormValid())
            {
                await Save();
                var bestPracticeImageListing = new View.BestPractice.BestPracticeImageList();
                (bestPracticeImageListing.BindingContext as BestPracticeImageListViewModel).ParentBestPractice = this.BestPractice;
                await _navigation.PushAsync(bestPracticeImageListing);
            }
            else
            {
                await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtSystemInformation, AppResources.TxtOk);
            }

        }

        public async void OnDisplayPopup()
        {
            var page = new View.Popups.LsrPopup();
            // The popup receives the same list instance as the current selection. This method then
            // waits on PageClosedTask before closing every open popup.
            var nVM = page.BindingContext as Popups.LsrPopupViewModel;

            nVM.SelectedLifesavingRules = this.LifeSavingRuleItems;


            await _popupNavigation.PushAsync(page);

            await nVM.PageClosedTask;

            await _popupNavigation.PopAllAsync();
            
            if (nVM.PageClosedTask.IsCompleted)
            {
                // Only checked entries are kept and become the new LifeSavingRuleItems. For
                // example, 2 checked out of 10 gives " 2 " followed by TxtLsrsSelected, with a
                // leading space that the loaded summary does not have.
                var checkedRules = nVM.LifeSavingRuleItems.Where(p => p.IsChecked == true).ToList();
                this.SelectedLsr = $" {checkedRules.Count()} {AppResources.TxtLsrsSelected}";
                this.LifeSavingRuleItems = checkedRules;
            }
        }
    }
}
