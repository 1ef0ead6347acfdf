/*
 * Backs the form that starts or edits a vehicle inspection. It fills pickers with divisions,
 * projects and a stored vehicle list. It fills the fields from an existing inspection or from
 * stored defaults. On save it checks the input, writes the fields back into the inspection, stores
 * it and opens the questions page. Configure must run before anything else, because every lookup
 * reads the divisions and vehicle options it loads. Pickers hold description strings, which are
 * turned back into division and project ids only when saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Dto;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Jalrebex.Selmenex.View.VehicleInspections;
using Jalrebex.Portable.Shared;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.VehicleInspections
{
    public class VehicleInspectionDetailViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Null means a new inspection; Save creates one on demand and Configure chooses between
        /// loading details and applying defaults on this.
        /// </summary>
        private VehicleInspection _vehicleInspection;
        /// <summary>
        /// Vehicle list from config plus a trailing "Other" entry; Vehicles mirrors its
        /// registrations for the picker, and IsFormValid, SetUpIsPersonal and Save look entries up
        /// here by registration.
        /// </summary>
        private List<VehicleItem> _vehicleOptions;
        private List<string> _vehicles;
        private string _selectedVehicle;
        private DateTime _vehicleInspectionDate;
        private TimeSpan _vehicleInspectionTime;

        private string _selectedDivision;
        private List<string> _divisionOptions;

        private string _selectedProject;
        private List<string> _projectOptions;

        private bool _isPersonalVehicle;

        private string _regNumber;

        private bool _regNumberEnabled;

        private bool _regNumberVisible;

        INavigation _navigation;

        private Command _saveCommand;

        private IVehicleInspectionController _viController;
        private IConfigController _configController;

        /// <summary>
        /// Controllers come from the app-wide service provider; ProjectOptions starts as an empty
        /// list so SetUpProjects can clear it before any division is chosen.
        /// </summary>
        public VehicleInspectionDetailViewModel(INavigation nav)
        {
            _navigation = nav;
            ProjectOptions = new List<string>();
            RegNumberEnabled = false;
            RegNumberVisible = false;
            _viController = StartUp.ServiceProvider.GetService<IVehicleInspectionController>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
        }

        public DateTime VehicleInspectionDate
        {
            get { return _vehicleInspectionDate; }
            set
            {
                _vehicleInspectionDate = value;
                OnPropertyChanged(nameof(VehicleInspectionDate));
            }
        }

        public TimeSpan VehicleInspectionTime
        {
            get { return _vehicleInspectionTime; }
            set
            {
                _vehicleInspectionTime = value;
                OnPropertyChanged(nameof(VehicleInspectionTime));
            }
        }

        public List<string> Vehicles
        {
            get { return _vehicles; }
            set
            {
                if (_vehicles == value)
                    return;

                _vehicles = value;
                OnPropertyChanged("Vehicles");
            }
        }

        public VehicleInspection VehicleInspection
        {
            get { return _vehicleInspection; }
            set
            {
                if (_vehicleInspection == value)
                    return;

                _vehicleInspection = value;
                OnPropertyChanged(nameof(VehicleInspection));
            }
        }

        public string SelectedDivision
        {
            get { return _selectedDivision; }
            set
            {
                _selectedDivision = value;
                OnPropertyChanged("SelectedDivision");
            }
        }

        public List<string> DivisionOptions
        {
            get { return _divisionOptions; }
            set
            {
                _divisionOptions = value;
                OnPropertyChanged(nameof(DivisionOptions));
            }
        }
        public string SelectedProject
        {
            get { return _selectedProject; }
            set
            {
                _selectedProject = value;
                OnPropertyChanged("SelectedProject");
            }
        }

        public List<string> ProjectOptions
        {
            get { return _projectOptions; }
            set
            {
                _projectOptions = value;
                OnPropertyChanged(nameof(ProjectOptions));
            }
        }

        public string SelectedVehicle
        {
            get { return _selectedVehicle; }
            set
            {
                _selectedVehicle = value;
                OnPropertyChanged(nameof(SelectedVehicle));
            }
        }

        public string RegNumber
        {
            get { return _regNumber; }
            set
            {
                _regNumber = value;
                OnPropertyChanged(nameof(RegNumber));
            }
        }

        public bool IsPersonalVehicle
        {
            get { return _isPersonalVehicle; }
            set
            {
                _isPersonalVehicle = value;
                OnPropertyChanged(nameof(IsPersonalVehicle));
            }
        }

        public bool RegNumberEnabled
        {
            get { return _regNumberEnabled; }
            set
            {
                _regNumberEnabled = value;
                OnPropertyChanged(nameof(RegNumberEnabled));
            }
        }

        public bool RegNumberVisible
        {
            get { return _regNumberVisible; }
            set
            {
                _regNumberVisible = value;
                OnPropertyChanged(nameof(RegNumberVisible));
            }
        }

        /// <summary>
        /// Created once on first access and reused, so bindings always see the same command.
        /// </summary>
        public Command SaveCommand { get { return _saveCommand ?? (_saveCommand = new Command(SaveDetails)); } }

        /// <summary>
        /// Order matters: divisions must be loaded before details or defaults look them up, and
        /// vehicles before details match the stored registration against them. The defaults branch
        /// starts an async void method that is not awaited, so the division and project may be set
        /// after this task completes.
        /// </summary>
        public async Task Configure()
        {
            await SetUpComboBoxes();
            await GetVehicles();
            if (VehicleInspection != null)
                LoadVehicleInspectionDetails();
            else
            {
                DateTime dateTime = DateTime.Now;
                VehicleInspectionTime = dateTime.TimeOfDay;
                VehicleInspectionDate = dateTime;
                LoadDefaultDivisionAndProject(); 
            }
        }

        /// <summary>
        /// Rebuilds the project picker from the division whose description equals SelectedDivision;
        /// a blank selection leaves the current options untouched.
        /// </summary>
        public void SetUpProjects()
        {
            if (string.IsNullOrWhiteSpace(SelectedDivision))
                return;
            ProjectOptions.Clear();
            // No division with this description, such as a stale stored default, leaves the list
            // empty.
            Division selected = Divisions.FirstOrDefault(p => p.Description == SelectedDivision);
            if (selected != null)
                ProjectOptions = selected.Projects.Select(p => p.Description).ToList();
        }

        private async Task SetUpComboBoxes()
        {
            await GetDivisions();
            PopulateDivisionOptions();
        }

        /// <summary>
        /// A stored value of "-1" is treated as no vehicle list. A stored value that yields no
        /// vehicles is reset to "-1". "Other" is always appended last, so the picker holds at least
        /// that one entry.
        /// </summary>
        private async Task GetVehicles()
        {
            _vehicleOptions = new List<VehicleItem>();
            var vehicleList = await _configController.GetValue(DbConstants.ConfigDb.DefaultVehicles);
            if (vehicleList != "-1") { 
                _vehicleOptions = FromChildren(vehicleList);
                if (_vehicleOptions.Count == 0)
                    ResetConfig();
            }
            var vehicleItem = new VehicleItem
            {
                VehicleReg = "Other",
                IsPersonalVehicle = false
            };
            _vehicleOptions.Add(vehicleItem);
            Vehicles = _vehicleOptions.Select(v => v.VehicleReg).ToList();
        }

        /// <summary>
        /// Expects a base64 string holding a data-contract serialized vehicle list; an empty
        /// string, bad base64 or a failed deserialize all give an empty list, with failures
        /// reported to analytics.
        /// </summary>
        private static List<VehicleItem> FromChildren(string source)
        {
            var vehicleItems = new List<VehicleItem>();
            if (source.Length > 0)
            {
                try
                {
                    vehicleItems = DataContract.DeserializeByteArray<List<VehicleItem>>(Convert.FromBase64String(source));
                }
                catch (Exception ex)
                {
                    AppCentreAnalytics.Error.Track(ex, null);
                    return vehicleItems;
                }
            }
            return vehicleItems;
        }

        /// <summary>
        /// Writing "-1" makes later loads skip the vehicle list, as GetVehicles checks for that
        /// value.
        /// </summary>
        private async void ResetConfig()
        {
            await _configController.SetValue(DbConstants.ConfigDb.DefaultVehicles, "-1");
        }

        private void PopulateDivisionOptions()
        {
            DivisionOptions = Divisions.Select(d => d.Description).ToList();
        }

        /// <summary>
        /// Projects are set up only after the default division is chosen, because SetUpProjects
        /// reads SelectedDivision; a stored default project is applied only when a default division
        /// exists.
        /// </summary>
        private async void LoadDefaultDivisionAndProject()
        {
            var div = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
            var proj = await _configController.GetValue(DbConstants.ConfigDb.DefaultProject);
            if (div != "-1")
            {
                SelectedDivision = div;
                SetUpProjects();
                if (proj != "-1")
                    SelectedProject = proj;
            }
        }

        /// <summary>
        /// Maps the stored division and project ids back to picker descriptions; an unknown
        /// division id leaves both pickers unset, and an unknown project id leaves only the project
        /// unset.
        /// </summary>
        private void LoadVehicleInspectionDetails()
        {
            var div = Divisions.FirstOrDefault(d => d.Id == VehicleInspection.DivisionId);
            if (div != null)
            {
                SelectedDivision = div.Description;
                var proj = div.Projects.FirstOrDefault(p => p.Id == VehicleInspection.ProjectId);
                if (proj != null)
                    SelectedProject = proj.Description;
            }
            // A registration not in the vehicle list is shown as "Other", with the registration
            // itself moved into the free-text RegNumber field.
            var vehicle = _vehicleOptions.FirstOrDefault(p => p.VehicleReg == VehicleInspection.VehicleReg);
            if (vehicle != null)
                SelectedVehicle = VehicleInspection.VehicleReg;
            else
            {
                var other = _vehicleOptions.FirstOrDefault(p => p.VehicleReg.ToLower() == "other");
                SelectedVehicle = other.VehicleReg;
                RegNumber = VehicleInspection.VehicleReg;
            }
            // PersonalVehicle is stored as text; Save writes bool.ToString(), so "True" or "False"
            // reads back here.
            IsPersonalVehicle = Convert.ToBoolean(VehicleInspection.PersonalVehicle);
            try
            {
                // Parsed with the current culture; the "O" round-trip text written by Save is
                // accepted here. Unparseable text falls back to the current date and time.
                var dateTime = DateTime.Parse(VehicleInspection.InspectionDate, CultureInfo.CurrentCulture);
                VehicleInspectionTime = dateTime.TimeOfDay;
                VehicleInspectionDate = dateTime;
            }
            catch (FormatException ex)
            {
                AppCentreAnalytics.Error.Track(ex, null);
                var dateTime = DateTime.Now;
                VehicleInspectionDate = dateTime.Date;
                VehicleInspectionTime = dateTime.TimeOfDay;
            }
        }

        /// <summary>
        /// All three pickers must have a value, and a vehicle of "Other" also needs a registration
        /// typed into RegNumber.
        /// </summary>
        private bool IsFormValid()
        {
            if (string.IsNullOrWhiteSpace(SelectedProject))
                return false;
            if (string.IsNullOrWhiteSpace(SelectedDivision))
                return false;
            if (string.IsNullOrWhiteSpace(SelectedVehicle))
                return false;
            if (_vehicleOptions.FirstOrDefault(p => p.VehicleReg == SelectedVehicle).VehicleReg.ToLower() == "other" &&
                string.IsNullOrWhiteSpace(RegNumber))
                return false;
            return true;
        }

        /// <summary>
        /// Hides and locks the registration field first, then reopens it only for "Other".
        /// IsPersonalVehicle is copied from the chosen item, so "Other" always resets it to false.
        /// </summary>
        public void SetUpIsPersonal()
        {
            RegNumberVisible = false;
            RegNumberEnabled = false;
            if (SelectedVehicle != null)
            {
                if (SelectedVehicle.ToLower() == "other")
                {
                    RegNumberVisible = true;
                    RegNumberEnabled = true;
                }

                var selectedVehicle = _vehicleOptions.First(p => p.VehicleReg == SelectedVehicle);
                IsPersonalVehicle = selectedVehicle.IsPersonalVehicle;
            }
        }

        /// <summary>
        /// The questions page is pushed before SetPage is awaited on it, with the same inspection
        /// as its binding context.
        /// </summary>
        private async void NavigateForward()
        {
            var vi = VehicleInspection;
            var detailPage = new VehicleInspectionQuestions("1")
            {
                BindingContext = vi
            };
            await _navigation.PushAsync(detailPage);
            await detailPage.SetPage(vi);
        }

        /// <summary>
        /// Copies the form into the inspection. Every save, updates included, gives it a new
        /// UniqueId and sets status "a".
        /// </summary>
        private async Task Save()
        {
            if (VehicleInspection == null)
                VehicleInspection = new VehicleInspection();
            var isConfigVehicle = false;
            VehicleInspection.InspectionDate = VehicleInspectionDate.Date.GetEventDateTime(VehicleInspectionTime).ToString("O");
            VehicleInspection.PersonalVehicle = IsPersonalVehicle.ToString();
            VehicleInspection.UniqueId = Guid.NewGuid().ToString();
            VehicleInspection.Status = "a";
            // Local standard time zone name by default; on iOS and Android the platform service
            // supplies the name instead.
            var currentTimezone = TimeZoneInfo.Local.StandardName;
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                currentTimezone = DependencyService.Get<ILocalizeTimezone>().GetTimeZone();
            VehicleInspection.TimeZone = currentTimezone;
            var vehicleValue = "";
            // A listed vehicle supplies its own registration, while "Other" uses RegNumber. Either
            // way, spaces are removed and the text is upper-cased, so "ab 12 cd" becomes "AB12CD".
            var selected = _vehicleOptions.FirstOrDefault(p => p.VehicleReg == SelectedVehicle);
            if (!string.IsNullOrWhiteSpace(SelectedVehicle) && selected.VehicleReg.ToLower() != "other")
            {
                vehicleValue = selected.VehicleReg;
                isConfigVehicle = true;
            }
            if (!isConfigVehicle)
                vehicleValue = RegNumber;
            vehicleValue = vehicleValue.ToUpper();
            vehicleValue = vehicleValue.Replace(" ", "");

            VehicleInspection.VehicleReg = vehicleValue;
            // Descriptions are matched back to ids; with duplicate descriptions the first match
            // wins. A description with no match leaves the previous ids on the inspection.
            var div = Divisions.FirstOrDefault(d => d.Description == SelectedDivision);
            if (div != null)
            {
                VehicleInspection.DivisionId = div.Id;
                var proj = div.Projects.FirstOrDefault(p => p.Description == SelectedProject);
                if (proj != null)
                    VehicleInspection.ProjectId = proj.Id;
            }

            try
            {
                // An id of 0 is treated as not yet stored and goes through Add; any other id goes
                // through Update. Both paths then move on to the questions page.
                if (VehicleInspection.VehicleInspectionId == 0)
                {
                    await _viController.Add(VehicleInspection);
                    NavigateForward();
                }
                else
                {
                    await _viController.Update(VehicleInspection);
                    NavigateForward();
                }
            }
            catch (Exception e)
            {
                // A failed save keeps the form open and tells the user.
                AppCentreAnalytics.Error.Track(e);
                await App.UserDialogs.AlertAsync(e.Message, AppResources.TxtSystemMessage, AppResources.TxtOk);
            }
        }

        /// <summary>
        /// Joins the picked date and time and rejects anything later than now; picking 14:30 on
        /// today's date at 10:00 gives false. The time goes through text and back with
        /// TimeSpan.Parse before the comparison.
        /// </summary>
        private bool DateConsistent()
        {
            var time = VehicleInspectionTime.ToString("g");
            if (VehicleInspectionDate.Date + TimeSpan.Parse(time) > DateTimeOffset.Now)
                return false;
            return true;
        }

        /// <summary>
        /// Mandatory fields are checked first, then the future-date rule, and only then does Save
        /// run; each failed check shows its own alert.
        /// </summary>
        private async void SaveDetails()
        {
            if (IsFormValid())
            {
                if (DateConsistent())
                    await Save();
                else
                    await App.UserDialogs.AlertAsync(AppResources.TxtDateTimeInFuture, AppResources.TxtSystemInformation, AppResources.TxtOk);
            }
            else
                await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtSystemMessage, AppResources.TxtOk);
        }
    }
}
