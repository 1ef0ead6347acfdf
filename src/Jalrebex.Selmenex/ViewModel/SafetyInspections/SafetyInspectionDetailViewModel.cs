/*
 * Backs a form for creating or editing one safety inspection record. Configure must run first: it
 * loads site types and divisions, fills the division picker, then either copies an existing
 * SafetyInspection into the bound fields or starts a new form at the current local time with any
 * configured default division and project. SetUpProjects rebuilds the project picker from the
 * selected division. The save command checks the required fields and rejects a date and time later
 * than now. It then writes the fields back into SafetyInspection, adds or updates the record
 * through the safety inspection controller, and opens the header page bound to that same record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Jalrebex.Selmenex.View.SafetyInspections;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.SafetyInspections
{
    public class SafetyInspectionDetailViewModel : ProjectBaseViewModel
    {
        private DateTime _safetyInspectionDate;
        private TimeSpan _safetyInspectionTime;
        private string _selectedDivision;
        private List<string> _divisionOptions;
        private string _selectedProject;
        private List<string> _projectOptions;
        private string _safetyInspectionLocation;
        private string _siteManager;
        /// <summary>
        /// The record being edited; Configure treats null as a new inspection, and the first save
        /// creates the instance.
        /// </summary>
        private Domain.Sqlite.SafetyInspection _safetyInspection;
        private List<string> _sitetypes;
        private string _selectedSiteType;
        private INavigation _navigation;

        private Command _saveSafetyInspectionCommand;
        private ISafetyInspectionController _siController;
        private IConfigController _configController;
        public SafetyInspectionDetailViewModel(INavigation navigation)
        {
            Title = AppResources.TxtDetails;
            _navigation = navigation;

            // Starts as an empty list so SetUpProjects can call Clear before any division has been
            // chosen.
            ProjectOptions = new List<string>();
            // Both controllers are resolved from the app-wide service provider here rather than
            // passed in.
            _siController = StartUp.ServiceProvider.GetService<ISafetyInspectionController>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
        }

        public DateTime SafetyInspectionDate
        {
            get => _safetyInspectionDate;
            set
            {
                _safetyInspectionDate = value;
                OnPropertyChanged(nameof(SafetyInspectionDate));
            }
        }

        public TimeSpan SafetyInspectionTime
        {
            get => _safetyInspectionTime;
            set
            {
                _safetyInspectionTime = value;
                OnPropertyChanged(nameof(SafetyInspectionTime));
            }
        }
        public string SafetyInspectionLocation
        {
            get { return _safetyInspectionLocation; }
            set
            {
                _safetyInspectionLocation = value;
                OnPropertyChanged(nameof(SafetyInspectionLocation));
            }
        }
        public string SafetyInspectionSiteManager
        {
            get { return _siteManager; }
            set
            {
                _siteManager = value;
                OnPropertyChanged(nameof(SafetyInspectionSiteManager));
            }
        }
        public Domain.Sqlite.SafetyInspection SafetyInspection
        {
            get { return _safetyInspection; }
            set
            {
                // Reference comparison, so assigning the same instance again raises no change
                // notification.
                if (_safetyInspection == value)
                    return;

                _safetyInspection = value;
                OnPropertyChanged(nameof(SafetyInspection));
            }
        }

        public List<string> SiteTypes
        {
            get => _sitetypes;
            set
            {
                if (_sitetypes == value)
                    return;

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


        /// <summary>
        /// Created on first read and reused; the command runs Save, which starts the async save
        /// chain without handing its task back to the command.
        /// </summary>
        public Command SaveSafetyInspection => _saveSafetyInspectionCommand ?? (_saveSafetyInspectionCommand = new Command(Save));

        
        public async Task Configure()
        {
            // Awaited first because both branches below search Divisions, which SetUpComboBoxes
            // prepares.
            await SetUpComboBoxes();

            if (SafetyInspection != null)
                LoadSafetyInspectionDetails();
            else
            {
                // The date keeps its time part here, but only its Date part is used when checking
                // and saving.
                var now = DateTime.Now;
                SafetyInspectionTime = now.TimeOfDay;
                SafetyInspectionDate = now;
                // This method is async void and is not awaited, so the defaults may be applied
                // after Configure has returned.
                LoadDefaultDivisionAndProject();
            }

        }

        public void SetUpProjects()
        {
            // A blank selection leaves the current project list untouched.
            if (!string.IsNullOrWhiteSpace(SelectedDivision))
            {
                ProjectOptions.Clear();
                var division = Divisions.FirstOrDefault(p => p.Description == SelectedDivision);

                if (division != null)
                    ProjectOptions = division.Projects.Select(p => p.Description).ToList();
            }

        }

        private async Task SetUpComboBoxes()
        {
            GetSiteTypes();
            // GetDivisions is awaited before PopulateDivisionOptions because the options are
            // projected from Divisions.
            await GetDivisions();
            PopulateDivisionOptions();
        }

        private void GetSiteTypes()
        {
            // Site types come from the entity named sitetype; without that entity SiteTypes keeps
            // its previous value, which is null on a fresh view model.
            var entity = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "sitetype");
            if (entity != null)
            {
                SiteTypes = entity.Items.Select(st => st.Description).ToList();
            }
        }

        private void PopulateDivisionOptions()
        {
            DivisionOptions = Divisions.Select(d => d.Description).ToList();
        }
        
        private async void LoadDefaultDivisionAndProject()
        {
            var defaultdivision = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
            var defaultProject = await _configController.GetValue(DbConstants.ConfigDb.DefaultProject);
            // A value of -1 means no default is stored, and a default project is applied only
            // together with a default division.
            if (defaultdivision != "-1")
            {
                SelectedDivision = defaultdivision;
                // Runs before the project is set so the picker already holds the default
                // division's projects.
                SetUpProjects();
                if (defaultProject != "-1")
                {
                    SelectedProject = defaultProject;
                }
             }
        }
        private bool DateConsistent()
        {
            // The time is turned into its general short text and parsed back with TimeSpan.Parse
            // before it is added to the date.
            var time = SafetyInspectionTime.ToString("g");
            // The combined local value is compared with DateTimeOffset.Now; an inspection today at
            // 14:30 checked at 14:00 lies in the future, so this returns false and the save shows
            // the future time alert, while a time equal to now passes.
            return ((SafetyInspectionDate.Date + TimeSpan.Parse(time)) > DateTimeOffset.Now) ? false : true;
        }
        private bool IsFormValid()
        {
            #region Business Rules to be satisfied

            if (string.IsNullOrWhiteSpace(SelectedProject)) return false;
            if (string.IsNullOrWhiteSpace(SelectedSiteType)) return false;
            if (string.IsNullOrWhiteSpace(SelectedDivision)) return false;
            if (string.IsNullOrWhiteSpace(SafetyInspectionLocation)) return false;
            if (string.IsNullOrWhiteSpace(SafetyInspectionSiteManager)) return false;

            #endregion 

            return true;
        }

        private async void Save()
        {
            await SafetyInspectionSave();
        }

        private async Task SafetyInspectionSave()
        {
            // Checks run in order: required fields, then the future time, then the save; each
            // failure shows its own alert and leaves the form open.
            if (IsFormValid())
            {
                if(DateConsistent())
                {
                    try
                    {
                        await SaveDetails();
                        // Navigation happens only when SaveDetails returns without throwing.
                        GoToSIHeaderPage();
                    }
                    catch (Exception e)
                    {
                        // A failed save keeps the form open and tells the user.
                        await App.UserDialogs.AlertAsync(e.Message, AppResources.TxtSystemMessage, AppResources.TxtOk);
                    }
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

        private async Task SaveDetails()
        {
            // A new instance has SafetyInspectionId 0, so the save below adds it.
            if (SafetyInspection == null)
                SafetyInspection = new Domain.Sqlite.SafetyInspection();

            var time = SafetyInspectionTime.ToString("g");
            // Marks the combined value as local and converts it to DateTimeOffset so the text
            // carries the device's UTC offset; ToString("O") gives round-trip ISO 8601 text, for
            // example a time of 14:30 at UTC+1 ends in T14:30:00.0000000+01:00.
            var hereTime = (DateTimeOffset)DateTime.SpecifyKind(SafetyInspectionDate.Date + TimeSpan.Parse(time), DateTimeKind.Local);
            SafetyInspection.InspectionDate = hereTime.ToString("O");
            SafetyInspection.SiteType = SelectedSiteType;
            SafetyInspection.Location = SafetyInspectionLocation;
            SafetyInspection.SiteManager = SafetyInspectionSiteManager;
            // A new UniqueId is generated on every save, including updates of an existing record.
            SafetyInspection.UniqueId = Guid.NewGuid().ToString();
            SafetyInspection.Status = "a";

            // Defaults to the .NET standard time zone name; on iOS and Android the platform
            // service registered for ILocalizeTimezone supplies the value instead.
            var tz = TimeZoneInfo.Local.StandardName;

            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                tz = DependencyService.Get<ILocalizeTimezone>().GetTimeZone();
            }
            SafetyInspection.TimeZone = tz;

            // Ids are found from the selected descriptions; if the division or project text has no
            // match, that id keeps its previous value.
            Division division = Divisions.FirstOrDefault(d => d.Description == SelectedDivision);

            if (division != null)
            {
                SafetyInspection.DivisionId = division.Id;
                Project project = division.Projects.FirstOrDefault(p => p.Description == SelectedProject);
                if (project != null)
                {
                    SafetyInspection.ProjectId = project.Id;
                }
            }

            try
            {
                // An id of 0 marks a record that is not yet stored, so it is added; any other id
                // updates the stored record.
                if (SafetyInspection.SafetyInspectionId == 0)
                    await _siController.Add(SafetyInspection);
                else
                    await _siController.Update(SafetyInspection);
            }
            catch(Exception e)
            {
                // The error is reported to analytics and rethrown so SafetyInspectionSave can show
                // its message to the user.
                AppCentreAnalytics.Error.Track(e);
                throw;
            }            
        }

        private void LoadSafetyInspectionDetails()
        {
            // Reverses the lookup done in SaveDetails by matching ids; the project is shown only
            // if it belongs to the matched division.
            var division = Divisions.FirstOrDefault(d => d.Id == SafetyInspection.DivisionId);
            if (division != null)
            {
                SelectedDivision = division.Description;
                Project project = division.Projects.FirstOrDefault(p => p.Id == SafetyInspection.ProjectId);

                if (project != null)
                {
                    SelectedProject = project.Description;
                }
            }

            SelectedSiteType = SafetyInspection.SiteType;
            SafetyInspectionLocation = SafetyInspection.Location;
            SafetyInspectionSiteManager = SafetyInspection.SiteManager;

            try
            {
                // Parses the text written by SaveDetails in the current culture; text that carries
                // an offset is converted to the device's local time.
                var inspectiondate = DateTime.Parse(SafetyInspection.InspectionDate, System.Globalization.CultureInfo.CurrentCulture);
                SafetyInspectionDate = inspectiondate;
                SafetyInspectionTime = inspectiondate.TimeOfDay;
            }
            catch (FormatException exception)
            {
                // An unparseable date is reported and replaced with the current date and time, so
                // the rest of the load still succeeds.
                AppCentreAnalytics.Error.Track(exception);
                var now = DateTime.Now;
                SafetyInspectionDate = now.Date.Date;
                SafetyInspectionTime = now.TimeOfDay; 
            }
        }

        private async void GoToSIHeaderPage()
        {
            var page = new SafetyInspectionHeader() { BindingContext = SafetyInspection };
            await _navigation.PushAsync(page);
        }
    }
}
