/*
 * Backs the page where a single dust assessment is created or edited. Initialize fills the option
 * lists from named entities in the application document and fills the division list. It then
 * either loads an existing DustAssessment into the bindable properties or applies defaults read
 * from configuration. Once loading has finished and weather and ground are chosen,
 * DisplayDustStatus sends the four chosen identities to the controller's matrix lookup. The status
 * id it gets back sets the PPE text and image and decides whether the distance and wind direction
 * pickers are shown. SaveCommand checks the form and the date, copies the properties onto the
 * entity, adds or updates it, and goes back to the previous page.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading.Tasks;
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.DustAssessment
{
    public class DustAssessmentDetailViewModel : ProjectBaseViewModel
    {
        #region fields

        /// <summary>
        /// Record being edited, or null for a new assessment; whether it is set decides if
        /// Initialize loads a record or applies defaults.
        /// </summary>
        private Domain.Sqlite.DustAssessment _dustAssessment;
        private string _ppeStatus;
        private bool _showDistanceOptions;
        private bool _showWindDirectionOptions;
        private bool _briefed;
        private readonly IDustAssessmentController _daController;
        private readonly IConfigController _configController;
        /// <summary>
        /// True until SetupDefaults or LoadDustAssessmentDetails finishes; while it is set,
        /// DisplayDustStatus does nothing, so selections made during loading trigger no matrix
        /// lookup.
        /// </summary>
        private bool _pageLoading;
        /// <summary>
        /// Set by DisplayDustStatus and read by DisplayDistanceAndWindComboBoxes to decide whether
        /// the distance and wind direction pickers are visible.
        /// </summary>
        private bool _secondaryMatrixNeeded;
        /// <summary>
        /// Last status id from CalculateMatrix, or -1 when none was found; Save writes it to
        /// AssessmentStatus.
        /// </summary>
        private int _assessment;
        private Command _saveCommand;
        private INavigation _navigation;
        /// <summary>
        /// Date and time are picked separately; DateConsistent and Save add this time to the date
        /// part of EventDate.
        /// </summary>
        private TimeSpan _eventTime;
        private DateTime _eventDate;
        private List<string> _allDivisions;
        private List<string> _projectsOptions;
        private List<DescribedEntityDto> _distanceOptions;
        private List<DescribedEntityDto> _weatherOptions;
        private List<DescribedEntityDto> _groundTypeOptions;
        private List<DescribedEntityDto> _windDirectionOptions;
        private string _selectedDivision;
        private string _selectedProject;
        private DescribedEntityDto _selectedWeatherOption;
        private DescribedEntityDto _selectedDistanceOption;
        private DescribedEntityDto _selectedGroundTypeOption;
        private DescribedEntityDto _selectedWindDirectionOption;
        private string _workType;
        private string _location;
        private string _comments;
        private string _imageSource;

        #endregion

        #region constructor

        public DustAssessmentDetailViewModel(INavigation nav)
        {
            // Controllers come from the static service provider rather than from parameters. nav
            // is kept for PopAsync after a successful save, and ProjectOptions starts as an empty
            // list so SetUpProjects can call Clear on it.
            _daController = StartUp.ServiceProvider.GetService<IDustAssessmentController>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
            ProjectOptions = new List<string>();
            _pageLoading = true;
            _secondaryMatrixNeeded = false;
            _assessment = -1;
            _navigation = nav;
        }

        #endregion

        #region properties

        public List<DescribedEntityDto> WeatherOptions
        {
            get => _weatherOptions;

            set
            {
                _weatherOptions = value;
                OnPropertyChanged(nameof(WeatherOptions));
            }
        }

        public DescribedEntityDto SelectedWeatherOption
        {
            get => _selectedWeatherOption;

            set
            {
                _selectedWeatherOption = value;
                OnPropertyChanged(nameof(SelectedWeatherOption));
            }
        }

        public List<DescribedEntityDto> GroundTypeOptions
        {
            get => _groundTypeOptions;

            set
            {
                _groundTypeOptions = value;
                OnPropertyChanged(nameof(GroundTypeOptions));
            }
        }

        public DescribedEntityDto SelectedGroundTypeOption
        {
            get => _selectedGroundTypeOption;

            set
            {
                _selectedGroundTypeOption = value;
                OnPropertyChanged(nameof(SelectedGroundTypeOption));
            }
        }

        public Domain.Sqlite.DustAssessment DustAssessment
        {
            get => _dustAssessment;

            set
            {
                _dustAssessment = value;
                OnPropertyChanged(nameof(DustAssessment));
            }
        }

        public List<DescribedEntityDto> DistanceOptions
        {
            get => _distanceOptions;

            set
            {
                _distanceOptions = value;
                OnPropertyChanged(nameof(DistanceOptions));
            }
        }

        public string Comments
        {
            get => _comments;

            set
            {
                _comments = value;
                OnPropertyChanged(nameof(Comments));
            }
        }

        public DescribedEntityDto SelectedDistanceOption
        {
            get => _selectedDistanceOption;

            set
            {
                _selectedDistanceOption = value;
                OnPropertyChanged(nameof(SelectedDistanceOption));
            }
        }

        public List<DescribedEntityDto> WindDirectionOptions
        {
            get => _windDirectionOptions;

            set
            {
                _windDirectionOptions = value;
                OnPropertyChanged(nameof(WindDirectionOptions));
            }
        }

        public DescribedEntityDto SelectedWindDirectionOption
        {
            get => _selectedWindDirectionOption;

            set
            {
                _selectedWindDirectionOption = value;
                OnPropertyChanged(nameof(SelectedWindDirectionOption));
            }
        }
        public string PpeStatus
        {
            get => _ppeStatus;

            set
            {
                _ppeStatus = value;
                OnPropertyChanged(nameof(PpeStatus));
            }
        }

        public bool ShowDistanceOptions
        {
            get => _showDistanceOptions;

            set
            {
                _showDistanceOptions = value;
                OnPropertyChanged(nameof(ShowDistanceOptions));
            }
        }

        public bool ShowWindDirectionOptions
        {
            get => _showWindDirectionOptions;

            set
            {
                _showWindDirectionOptions = value;
                OnPropertyChanged(nameof(ShowWindDirectionOptions));
            }
        }

        public TimeSpan EventTime { get => _eventTime; set { _eventTime = value; OnPropertyChanged(nameof(EventTime)); } }

        public DateTime EventDate { get => _eventDate; set { _eventDate = value; OnPropertyChanged(nameof(EventDate)); } }

        public List<string> AllDivisions
        {
            get
            {
                return _allDivisions;
            }

            set
            {
                _allDivisions = value;
                OnPropertyChanged(nameof(AllDivisions));
            }
        }

        public bool Briefed
        {
            get => _briefed;

            set
            {
                _briefed = value;
                OnPropertyChanged(nameof(Briefed));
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
            get => _projectsOptions;

            set
            {
                _projectsOptions = value;
                OnPropertyChanged(nameof(ProjectOptions));
            }
        }

        public string WorkType
        {
            get => _workType;

            set
            {
                _workType = value;
                OnPropertyChanged(nameof(WorkType));
            }
        }

        public string Location
        {
            get => _location;

            set
            {
                _location = value;
                OnPropertyChanged(nameof(Location));
            }
        }

        public string ImageSource
        {
            get => _imageSource;

            set
            {
                _imageSource = value;
                OnPropertyChanged(nameof(ImageSource));
            }
        }

        public Command SaveCommand
        {
            get
            {
                // Created on first access and reused, so the view always binds to the same Command
                // instance.
                return _saveCommand
                    ?? (_saveCommand =
                    new Command(SaveDetails));
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Resets the primary matrix combo boxes
        /// </summary>
        public void ResetCombos()
        {
            // Acts only if a secondary picker has a selection. Both pickers go back to their
            // entries with Identity "-1", and the shown status is cleared because it no longer
            // matches the selections.
            if (SelectedWindDirectionOption != null || SelectedDistanceOption != null)
            {
                SelectedDistanceOption = DistanceOptions.FirstOrDefault(p => p.Identity == "-1");
                SelectedWindDirectionOption = WindDirectionOptions.FirstOrDefault(p => p.Identity == "-1");
                ResetStatus();
            }
        }

        /// <summary>
        /// Sets up the polulating of peojects depending on teh Division selected
        /// </summary>
        public void SetUpProjects()
        {
            // Is it a division and project combo displayed
            if (SelectedDivision != "-1")
            {
                // Skipped for the "-1" division. First throws InvalidOperationException if no
                // division has the selected description.
                ProjectOptions.Clear();
                var division = Divisions.First(p => p.Description == SelectedDivision);

                // Assigning a new list, rather than only refilling the cleared one, raises
                // PropertyChanged so the project picker rebinds.
                ProjectOptions = division.Projects.Select(p => p.Description).ToList();
            }
        }

        public async Task Initialize()
        {
            // Configure must finish first, because both loading and defaults look up selections in
            // the option lists and in Divisions.
            await Configure();

            // An existing record stores only the status id, so its PPE text and image are
            // recalculated after loading.
            if (DustAssessment is not null)
            {
                LoadDustAssessmentDetails();
                await DisplayDustStatus();
            }
            else
            {
                // SetupDefaults is async void, so Initialize completes without waiting for the
                // configuration reads inside it.
                SetupDefaults();
            }
        }

        public async Task DisplayDustStatus()
        {
            // Weather and ground must be chosen. Distance and wind direction must also be
            // non-null, because CalculateMatrix reads their Identity.
            if (!_pageLoading && IsPrimaryMatrixValid()) // use the valid primary matrix as the second comnbos will not require the status to be recalulated
            {
                _secondaryMatrixNeeded = false;

                // Example: weather "2", ground "3" and both secondary pickers on "-1" send 2, 3,
                // -1, -1 to the matrix. A matching row with status 4 leaves _assessment at 4,
                // while no matching row gives -1.
                _assessment = await CalculateMatrix();

                // With no matrix row, the secondary pickers are shown so the user can narrow the
                // lookup, and any earlier status is cleared.
                if (_assessment == -1)
                {
                    _secondaryMatrixNeeded = true;
                    ResetStatus();
                }
                else
                {
                    _secondaryMatrixNeeded = false;

                    var assessmentStatus = GetAssessmentStatus(_assessment);

                    if (assessmentStatus is not null)
                    {
                        PpeStatus = assessmentStatus.Description;

                        // The status identity is parsed back to an int to choose the image, and
                        // ImageSource keeps that image's OriginalString.
                        var statusImage = MatrixConstants.GetImage(int.Parse(assessmentStatus.Identity));
                        ImageSource = statusImage.OriginalString;

                        // When either secondary picker shows something other than "N/A", the
                        // pickers stay visible even though a status was found.
                        if (SelectedWindDirectionOption.Description != "N/A" || SelectedDistanceOption.Description != "N/A")
                        {
                            _secondaryMatrixNeeded = true;
                        }
                    }
                    else
                    {
                        // A status id with no matching assessmentstatus entry is handled like a
                        // missing matrix row.
                        _secondaryMatrixNeeded = true;
                        ResetStatus();
                    }
                }

                // Visibility changes only inside this guarded block, so while loading, or without
                // weather and ground, the pickers keep their previous visibility.
                DisplayDistanceAndWindComboBoxes();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Initialized the mandatoory start up objects
        /// </summary>
        private async Task Configure()
        {
            await SetUpComboBoxes();
            // Runs after SetUpComboBoxes has awaited GetDivisions, and Divisions is read here.
            PopulateDivisions();
        }

        /// <summary>
        /// Sets up the combo boxes 
        /// </summary>
        private async Task SetUpComboBoxes()
        {
            GetWeatherOptions();
            GetGroundOptions();
            GetDistanceOptions();
            GetWindDirectionOptions();
            await GetDivisions();
        }

        private void GetWindDirectionOptions()
        {
            // Each option list comes from the application document entity with the given name.
            // When that entity's Items is null, the previous list is kept, and the ground, weather
            // and distance lists below follow the same pattern.
            var entity = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "winddirection");

            var list = entity.Items;
            if (list is not null)
            {
                WindDirectionOptions = list;
            }
        }

        private void GetGroundOptions()
        {
            var entity = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "ground");

            var list = entity.Items;
            if (list is not null)
            {
                GroundTypeOptions = list;
            }
        }

        private void GetWeatherOptions()
        {
            var entity = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "weather");

            var list = entity.Items;
            if (list is not null)
            {
                WeatherOptions = list;
            }
        }

        private void GetDistanceOptions()
        {
            var entity = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "distance");

            var list = entity.Items;
            if (list is not null)
            {
                DistanceOptions = list;
            }
        }

        /// <summary>
        /// Returns the assessment status
        /// </summary>
        /// <param name="statusId">Id of the assessmant status </param>
        /// <returns></returns>
        private DescribedEntityDto GetAssessmentStatus(int statusId)
        {
            // Statuses are matched by comparing Identity with the id's string form, so 4 matches
            // "4".
            var assessmentStatuses = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "assessmentstatus").Items;

            var status = assessmentStatuses.FirstOrDefault(p => p.Identity == statusId.ToString());

            if (status is not null)
            {
                // A new object carrying only Identity and Description is returned, so changes to
                // the result leave the shared application document entry alone.
                var statusCopy = new DescribedEntityDto
                {
                    Identity = status.Identity,
                    Description = status.Description,
                };
                return statusCopy;
            }

            return null;
        }

        /// <summary>
        /// Checks the date is not in the future
        /// </summary>
        /// <returns>If the date is in the future it will return false</returns>
        private bool DateConsistent()
        {
            // EventTime is formatted with the general short "g" pattern and parsed back before
            // being added to the date part of EventDate.
            var eventtime = EventTime.ToString("g");

            var eventDateTime = EventDate.Date + TimeSpan.Parse(eventtime);

            // The combined value is compared with the current moment, so a time later today fails
            // even when the date is today.
            if (eventDateTime > DateTimeOffset.Now)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A check of the mandatory fields have been populated
        /// </summary>
        /// <returns></returns>
        private bool IsFormValid()
        {
            // Division, project, weather, ground, work type and location are required; distance,
            // wind direction, comments and Briefed are not checked.
            if (string.IsNullOrEmpty(SelectedDivision)) { return false; }
            if (string.IsNullOrEmpty(SelectedProject)) { return false; }
            if (SelectedWeatherOption == null) { return false; }
            if (SelectedGroundTypeOption == null) { return false; }
            if (string.IsNullOrEmpty(WorkType)) { return false; }
            if (string.IsNullOrEmpty(Location)) { return false; }
            // PpeStatus is set to text only by DisplayDustStatus, so a form can be saved only
            // after a matrix status has been found.
            if (string.IsNullOrWhiteSpace(PpeStatus)) { return false; }
            return true;
        }

        /// <summary>
        /// Populates the division list
        /// </summary>
        private void PopulateDivisions()
        {
            // The pickers bind to descriptions; Save and LoadDustAssessmentDetails map between a
            // description and the division's Id.
            AllDivisions = Divisions.Select(d => d.Description).ToList();
        }

        /// <summary>
        /// This will be invoked when creating a new dust assessment
        /// </summary>
        private async void SetupDefaults()
        {
            var now = DateTime.Now;
            EventDate = now;
            EventTime = now.TimeOfDay;

            // A configured value of "-1" means no default. A default project is applied only when
            // a default division was, and only after SetUpProjects has filled ProjectOptions for
            // that division.
            var defaultDivision = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
            var defaultProject = await _configController.GetValue(DbConstants.ConfigDb.DefaultProject);

            if (defaultDivision != "-1")
            {
                SelectedDivision = defaultDivision;
                SetUpProjects();
                if (defaultProject != "-1")
                {
                    SelectedProject = defaultProject;
                }
            }

            // The "-1" entries are selected so that CalculateMatrix has distance and wind
            // direction identities to parse.
            SelectedDistanceOption = DistanceOptions.FirstOrDefault(d => d.Identity == "-1");
            SelectedWindDirectionOption = WindDirectionOptions.FirstOrDefault(wd => wd.Identity == "-1");
            // From here on, DisplayDustStatus performs lookups.
            _pageLoading = false; //Start up of the page has finished
        }

        private async void SaveDetails()
        {
            // Checks run in order: mandatory fields, then a date not in the future, then the save.
            // Each failure shows its own alert and keeps the page open.
            if (IsFormValid())
            {
                if (DateConsistent())
                {
                    try
                    {
                        await Save();

                        // Navigation back happens only after Save completes without throwing.
                        await _navigation.PopAsync(); // back to the list
                    }
                    catch (Exception e)
                    {
                        // A failed save keeps the page open and tells the user.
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

        private async Task Save()
        {
            // A new entity is created only on the first save of a new assessment; a record passed
            // in for editing is changed on the same object.
            if (DustAssessment is null)
            {
                DustAssessment = new Domain.Sqlite.DustAssessment();
            }

            var eventtime = EventTime.ToString("g");

            // The combined date and time is marked Local, so the "O" round-trip text includes the
            // device's offset; LoadDustAssessmentDetails parses this string back.
            DateTimeOffset eventDateTime = DateTime.SpecifyKind(EventDate.Date + TimeSpan.Parse(eventtime), DateTimeKind.Local);
            DustAssessment.DustAssessmentDate = eventDateTime.ToString("O");

            DustAssessment.WorkType = WorkType;
            DustAssessment.Location = Location;
            // A new UniqueId is generated on every save, including updates of an existing record.
            DustAssessment.UniqueId = Guid.NewGuid().ToString();
            DustAssessment.Status = "a";
            DustAssessment.AssessmentStatus = _assessment;
            DustAssessment.Comments = Comments ?? string.Empty;
            // Stored as the text from bool.ToString, which LoadDustAssessmentDetails reads back
            // with Boolean.Parse.
            DustAssessment.Briefed = Briefed.ToString();

            // Defaults to the standard name of the local time zone; on iOS and Android the
            // platform service supplies the name instead.
            string timeZone = TimeZoneInfo.Local.StandardName;

            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                timeZone = DependencyService.Get<ILocalizeTimezone>().GetTimeZone();
            }

            DustAssessment.TimeZone = timeZone;

            // Division and project are found by their displayed descriptions and stored by Id.
            // IsFormValid has already required both to be non-empty.
            var division = Divisions.FirstOrDefault(d => d.Description == SelectedDivision);
            DustAssessment.DivisionId = division.Id;

            var project = division.Projects.FirstOrDefault(p => p.Description == SelectedProject);
            DustAssessment.ProjectId = project.Id;

            // Optional selections are written only when set, and their Identity is parsed to an
            // int, so a "-1" entry is stored as -1.
            if (SelectedGroundTypeOption is not null)
            {
                DustAssessment.GroundId = int.Parse(SelectedGroundTypeOption.Identity);
            }

            if (SelectedWeatherOption is not null)
            {
                DustAssessment.WeatherId = int.Parse(SelectedWeatherOption.Identity);
            }

            if (SelectedWindDirectionOption is not null)
            {
                DustAssessment.WindDirectionId = int.Parse(SelectedWindDirectionOption.Identity);
            }

            if (SelectedDistanceOption is not null)
            {
                DustAssessment.DistanceId = int.Parse(SelectedDistanceOption.Identity);
            }

            try
            {
                // A DustAssessmentId of 0 marks a record not yet stored, so it is added; any other
                // id updates the existing row.
                if (DustAssessment.DustAssessmentId == 0)
                {
                    await _daController.Add(DustAssessment);
                }
                else
                {
                    await _daController.Update(DustAssessment);
                }
            }
            catch (Exception e)
            {
                // The error is tracked and rethrown so that SaveDetails can show its message.
                Error.Track(e);
                throw;
            }
        }

        /// <summary>
        /// Calculates the status of the matrix
        /// </summary>
        /// <returns>matrix id</returns>
        private async Task<int> CalculateMatrix()
        {
            // All four selections must be non-null here. Their string identities are parsed to
            // ints for the matrix query, so a non-numeric identity throws FormatException.
            var primaryOptions = new
            {
                weatherId = SelectedWeatherOption.Identity,
                groundId = SelectedGroundTypeOption.Identity,
                distanceId = SelectedDistanceOption.Identity,
                windDirectionId = SelectedWindDirectionOption.Identity
            };

            var matrixItem = new DustAssessmentMatrix
            {
                WeatherId = int.Parse(primaryOptions.weatherId),
                GroundId = int.Parse(primaryOptions.groundId),
                DistanceId = int.Parse(primaryOptions.distanceId),
                WindDirectionId = int.Parse(primaryOptions.windDirectionId),
            };

            var result = await _daController.GetMatrixStatus(matrixItem);
            // No matching matrix row is reported as -1, the same value the field starts with.
            if (result is null)
            {
                return -1;
            }
            else
            {
                return result.AssessmentStatusId;
            }
        }

        /// <summary>
        /// this show and hide the distance and drection combo boxes depending on the current matix status
        /// </summary>
        private void DisplayDistanceAndWindComboBoxes()
        {
            // Both secondary pickers are always shown or hidden together.
            if (_secondaryMatrixNeeded) // show two extra combo boxes
            {
                ShowDistanceOptions = true;
                ShowWindDirectionOptions = true;
            }
            else // hide the two extra combo boxes
            {
                ShowDistanceOptions = false;
                ShowWindDirectionOptions = false;
            }
        }

        /// <summary>
        /// resets the ppe and iamges with defauklt marks
        /// </summary>
        private void ResetStatus()
        {
            // Empty strings clear the shown status; an empty PpeStatus also makes IsFormValid
            // fail.
            PpeStatus = "";
            ImageSource = "";
        }

        private bool IsPrimaryMatrixValid()
        {
            // Only weather and ground are needed before a status lookup is attempted.
            if (SelectedWeatherOption == null) { return false; }
            if (SelectedGroundTypeOption == null) { return false; }

            return true;
        }

        private void LoadDustAssessmentDetails()
        {
            // Stored ids are matched to option entries by comparing Identity with the id's string
            // form; a stored -1 matches an entry whose Identity is "-1" if the list has one.
            var division = Divisions.FirstOrDefault(d => d.Id == DustAssessment.DivisionId);
            var project = division.Projects.FirstOrDefault(p => p.Id == DustAssessment.ProjectId);
            var weather = WeatherOptions.FirstOrDefault(w => w.Identity == DustAssessment.WeatherId.ToString());
            var groundType = GroundTypeOptions.FirstOrDefault(g => g.Identity == DustAssessment.GroundId.ToString());
            var windDirection = WindDirectionOptions.FirstOrDefault(wd => wd.Identity == DustAssessment.WindDirectionId.ToString());
            var distance = DistanceOptions.FirstOrDefault(d => d.Identity == DustAssessment.DistanceId.ToString());

            //Set The UI

            SelectedDivision = division.Description;
            SelectedProject = project.Description;
            Location = DustAssessment.Location;
            WorkType = DustAssessment.WorkType;
            SelectedWeatherOption = weather;
            SelectedGroundTypeOption = groundType;
            SelectedWindDirectionOption = windDirection;
            SelectedDistanceOption = distance;
            Briefed = Boolean.Parse(DustAssessment.Briefed);
            Comments = DustAssessment.Comments;
            // Loading is marked finished before the date is read, so the DisplayDustStatus call
            // that follows in Initialize performs the lookup.
            _pageLoading = false;

            try
            {
                // The stored date is parsed with the current culture. Text that cannot be parsed
                // is tracked and replaced with the current date and time.
                var date = DateTime.Parse(DustAssessment.DustAssessmentDate, System.Globalization.CultureInfo.CurrentCulture);

                EventDate = date;
                EventTime = date.TimeOfDay;
            }
            catch (FormatException ex)
            {
                Error.Track(ex, null);
                var date = DateTime.Now;

                EventDate = date.Date;
                EventTime = date.TimeOfDay;
            }
        }

        #endregion
    }
}
