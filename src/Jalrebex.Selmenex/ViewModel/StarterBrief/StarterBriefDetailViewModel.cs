/*
 * Backs a detail form for creating or editing a starter brief: it loads lookup lists, fills the
 * form from an existing brief or from configured defaults, checks and saves the form, and keeps
 * its list of selected life-saving rules. Initialize must run before the form is used, because
 * Configure fills the division, site type and rule lists that later steps read. Save writes the
 * brief through the starter brief controller and then replaces its rule links, so the brief's Id
 * has to be settled before SaveLsrItems runs. Save, image-list, rule-popup and GPS actions reach
 * the view through lazily created commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.Popups;
using Jalrebex.Selmenex.View.StarterBrief;
using Jalrebex.Selmenex.ViewModel.Popups;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.StarterBrief
{
	public class StarterBriefDetailViewModel : ProjectBaseViewModel
	{
		/// <summary>
		/// Null means the form is creating a new brief; Save creates the entity on first use and
		/// Initialize uses it to choose between loading and defaulting.
		/// </summary>
		Domain.Sqlite.StarterBrief _starterBrief;
		List<string> _sitetypes;
		List<string> _divisionProjects;
		string _division;
		string _project;
		string _description;
		List<string> _allDivisions;
		INavigation _navigation;

		TimeSpan _eventTime;
		DateTime _eventDate;
		string _siteType;
		string _location;
		string _parentGuid;
		string _selectedLsr;
		string _latitude;
		string _longitude;
		string _accuracy;
		int _numberBriefed;
		List<LsrItem> _lifeSavingRuleOptions;
		Command _starterBriefSaveCommand;
		Command _starterBriefImgListCommand;
		Command _displayPopup;
		Command _addGPSCommand;
		/// <summary>
		/// Holds the token source of the most recent location request, replaced on each call to
		/// GetCurrentLocation.
		/// </summary>
		CancellationTokenSource cts;
		IStarterBriefController _sbController;
		IConfigController _configController;

		readonly IPopupNavigation _popupNavigation;

		/// <summary>
		/// Services come from the static service provider rather than the constructor; the lists
		/// start empty so bindings and Clear calls never see null, and the rule summary starts with
		/// the please-select text.
		/// </summary>
		public StarterBriefDetailViewModel(INavigation nav)
		{
			_sbController = StartUp.ServiceProvider.GetService<IStarterBriefController>();
			_configController = StartUp.ServiceProvider.GetService<IConfigController>();
			AllDivisions = new List<string>();
			SiteTypes = new List<string>();
			DivisionProjects = new List<string>();
			LifeSavingRuleItems = new List<LsrItem>();
			_navigation = nav;

			SelectedLsr = AppResources.TxtPleaseSelect;
			_popupNavigation = PopupNavigation.Instance;
		}

		/// <summary>
		/// Created on first read and reused afterwards, like the other command properties.
		/// </summary>
		public Command DisplayPopup => _displayPopup ?? (_displayPopup = new Command(OnDisplayPopup));

		public TimeSpan EventTime
		{
			get => _eventTime;
			set
			{
				_eventTime = value;
				OnPropertyChanged(nameof(EventTime));
			}
		}

		public string Description
		{
			get => _description;
			set
			{
				_description = value;
				OnPropertyChanged();
			}
		}

		public DateTime EventDate
		{
			get => _eventDate;
			set
			{
				_eventDate = value;
				OnPropertyChanged();
			}
		}

        public Domain.Sqlite.StarterBrief StarterBrief
		{
			get => _starterBrief;
			set
			{
				if (_starterBrief == value)
				{
					return;
				}

				_starterBrief = value;
				OnPropertyChanged();
			}
		}

		public string Division
		{
			get => _division;
			set
			{
				_division = value;
				OnPropertyChanged();
			}
		}

		public string Project
		{
			get => _project;
			set
			{
				_project = value;
				OnPropertyChanged();
			}
		}

		public List<string> AllDivisions
		{
			get => _allDivisions;
			set
			{
				_allDivisions = value;
				OnPropertyChanged();
			}
		}

		public List<string> DivisionProjects
		{
			get => _divisionProjects;
			set
			{
				_divisionProjects = value;
				OnPropertyChanged();
			}
		}

		public List<string> SiteTypes
		{
			get => _sitetypes;
			set
			{
				if (_sitetypes == value)
				{
					return;
				}

				_sitetypes = value;
				OnPropertyChanged();
			}
		}

		public string SiteType
		{
			get => _siteType;
			set
			{
				_siteType = value;
				OnPropertyChanged();
			}
		}

		public string Location
		{
			get => _location;
			set
			{
				_location = value;
				OnPropertyChanged();
			}
		}

		public int NumberBriefed
		{
			get => _numberBriefed;
			set
			{
				_numberBriefed = value;
				OnPropertyChanged();
			}
		}

		public string ParentGuid
		{
			get => _parentGuid;
			set
			{
				_parentGuid = value;
				OnPropertyChanged();
			}
		}

		public string SelectedLsr
		{
			get => _selectedLsr;
			set
			{
				_selectedLsr = value;
				OnPropertyChanged();
			}
		}

        public string Latitude
        {
            get => _latitude;
            set
            {
                _latitude = value;
                OnPropertyChanged();
            }
        }

        public string Longitude
        {
            get => _longitude;
            set
            {
                _longitude = value;
                OnPropertyChanged();
            }
        }

        public string Accuracy
        {
            get => _accuracy;
            set
            {
                _accuracy = value;
                OnPropertyChanged();
            }
        }

        public List<LsrItem> LifeSavingRuleItems
		{
			get => _lifeSavingRuleOptions;
			set
			{
				_lifeSavingRuleOptions = value;
				OnPropertyChanged();
			}
        }

        /// <summary>
        /// GetDivisions has to finish before PopulateDivisions copies the division descriptions,
        /// which is why both are awaited in this order.
        /// </summary>
        public async Task Configure()
		{
            await GetDivisions();
            await PopulateDivisions();

			GetLifesavingRules();
			PopulateSiteTypes();
		}

		private void PopulateSiteTypes()
		{
			try
			{
				// Site types come from the application document entity named "sitetype"; if it is
				// absent, SiteTypes keeps the empty list set in the constructor.
				var siteTypes = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "sitetype");
				if (siteTypes != null)
				{
                    SiteTypes = siteTypes.Items.Select(st => st.Description).ToList();
				}
			}
			catch (Exception ex)
			{
                Error.Track(ex);
			}
		}


		/// <summary>
		/// Rebuilds the selected rules from the links stored for the current brief, so StarterBrief
		/// must be set with its Id. Each stored link becomes an item holding only its config id,
		/// marked checked; three links give the summary "3" followed by the selected-rules text.
		/// With no links, the summary keeps its previous text.
		/// </summary>
		private async void PopulateLifeSavingRuleOptions()
		{
			try
			{
				List<FeatureLsr> resultLsrs = await _sbController.GetAllFeatureLsrsPerSb(StarterBrief.Id);
				LifeSavingRuleItems.Clear();

				if (resultLsrs.Any())
				{
					SelectedLsr = $"{resultLsrs.Count()} {AppResources.TxtLsrsSelected}";
					foreach (FeatureLsr result in resultLsrs)
					{
						LifeSavingRuleItems.Add(new LsrItem { ConfigId = result.LsrItemConfigId, IsChecked = true });
					}
                    return;
				}

			}
			catch (Exception ex)
			{
                Error.Track(ex);
			}
		}

		/// <summary>
		/// Finds the division whose description matches the selected Division and shows its project
		/// descriptions; with no match, the project list stays empty after the Clear.
		/// </summary>
		public void SetUpProjects()
		{
			if (Divisions.Any())
			{
				DivisionProjects.Clear();
				Domain.Model.Division division = Divisions.FirstOrDefault(p => p.Description == Division);
				if (division != null)
				{
					DivisionProjects = division.Projects.Select(p => p.Description).ToList();
				}
			}
		}

		/// <summary>
		/// Called for a new brief: date and time default to now. A configured value of "-1" skips
		/// the default, and the project default is applied only when a division default was
		/// applied, after SetUpProjects has filled that division's projects.
		/// </summary>
		public async void SetupDefaults()
		{
            DateTime dt = DateTime.Now;
            EventDate = dt;
			EventTime = dt.TimeOfDay;
			var defaultDivision = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
			var defaultProject = await _configController.GetValue(DbConstants.ConfigDb.DefaultProject);
			if (defaultDivision != "-1")
			{
				Division = defaultDivision;
				SetUpProjects();
				if (defaultProject != "-1")
				{
					Project = defaultProject;
				}
			}
		}

		async Task PopulateDivisions()
		{
			List<string> allDivisions = new List<string>();

            foreach (var division in Divisions)
            {
                allDivisions.Add(division.Description);
            }

			AllDivisions = allDivisions;
		}


		/// <summary>
		/// Editing copies the stored fields into the form; creating falls back to defaults.
		/// Configure runs first so the pickers already hold their lists when the stored values are
		/// assigned.
		/// </summary>
		public async Task Initialize()
		{
			await Configure();

			if (StarterBrief != null)
			{
				Division = StarterBrief.Division;
				SiteType = StarterBrief.SiteType;
				Location = StarterBrief.Location;
				Project = StarterBrief.Project;
				Description = StarterBrief.Description;
				NumberBriefed = StarterBrief.NumberBriefed;
                Accuracy = StarterBrief.Accuracy;
                Longitude = StarterBrief.Longtitude;
                Latitude = StarterBrief.Latitude;

				try
				{
					// EventDate was written by Save in round-trip form and EventTime with the
					// short time pattern, so this parse only succeeds while the culture's short
					// time pattern matches the one used at save time.
					EventDate = DateTime.Parse(StarterBrief.EventDate, CultureInfo.CurrentCulture);

					EventTime = DateTime.ParseExact(StarterBrief.EventTime, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern,
						CultureInfo.CurrentCulture).TimeOfDay;
				}
				catch (FormatException fex)
				{
                    // An unreadable stored date or time resets both to the current moment instead
                    // of failing the load.
                    Error.Track(fex);
					var currentDt = DateTime.Now;
					EventDate = currentDt.Date;
					EventTime = currentDt.TimeOfDay;
				}
				PopulateLifeSavingRuleOptions();
			}
			else
			{
				SetupDefaults();
			}
		}

		public async Task Save()
		{
			//date is recorded on local phone regardless of timezone
			if (StarterBrief == null)
			{
				StarterBrief = new Domain.Sqlite.StarterBrief();
			}
			// The TimeSpan general short format is parsed back and added to the date; for example
			// 9:05 becomes "9:05:00", giving 09:05 on EventDate.
			string time = EventTime.ToString("g");
			// Marking the combined value as local makes the offset the phone's own zone offset.
			DateTimeOffset dto = (DateTimeOffset)DateTime.SpecifyKind(EventDate.Date.Date + TimeSpan.Parse(time), DateTimeKind.Local);

            StarterBrief.EventTime = dto
														.ToString("t");
            // The round-trip format keeps the offset alongside the date and time.
            StarterBrief.EventDate = dto
														.ToString("O");
			StarterBrief.Location = Location;
			StarterBrief.UniqueId = Guid.NewGuid().ToString();
            StarterBrief.SiteType = SiteType;
            StarterBrief.Description = Description;
            StarterBrief.Division = Division;
            StarterBrief.NumberBriefed = NumberBriefed;
            StarterBrief.Accuracy = Accuracy;
            StarterBrief.Latitude = Latitude;
            StarterBrief.Longtitude = Longitude;
			// Defaults to the runtime standard zone name; on iOS and Android the platform service
			// supplies the name instead.
			string timezoneName = TimeZoneInfo.Local.StandardName;
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                timezoneName = DependencyService.Get<ILocalizeTimezone>().GetTimeZone();
            }
			StarterBrief.TimeZone = timezoneName;
            if (Division != "-1")
            {
                StarterBrief.Division = Division;
            }

            if (Project != "-1")
            {
                StarterBrief.Project = Project;
            }
			// An Id equal to its default marks a brief that has never been stored, so it is added;
			// any other Id updates the stored row.
			if (StarterBrief.Id == default)
            {
                await _sbController.Add(StarterBrief);
            }
            else
			{
                await _sbController.Update(StarterBrief);
			}
			await SaveLsrItems();
		}

		/// <summary>
		/// Removes every stored rule link for the brief and re-adds one per current item, so the
		/// stored set always mirrors LifeSavingRuleItems, including becoming empty.
		/// </summary>
		async Task SaveLsrItems()
        {
            Domain.Sqlite.StarterBrief item = StarterBrief;
            await _sbController.DeleteAllLsrsForParent(item.Id);
            foreach (LsrItem lsrItem in LifeSavingRuleItems)
			{
				var fl = new FeatureLsr
				{
					ParentId = item.Id,
					LsrItemConfigId = lsrItem.ConfigId,
				};
                await _sbController.Add(fl);
			}
		}

		/// <summary>
		/// Returns false if date and time are in the future
		/// </summary>
		public bool DateConsistent()
		{
			// Same date and time combination as Save; the unspecified-kind value is treated as
			// local when cast, so an event later than now today counts as in the future.
			string time = EventTime.ToString("g");
			if ((DateTimeOffset)(EventDate.Date.Date + TimeSpan.Parse(time)) > DateTimeOffset.Now)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Every text field bound to the form must be non-empty; NumberBriefed, GPS and rules are
		/// optional.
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

		public Command AddGPS => _addGPSCommand ?? (_addGPSCommand = new Command(AttachGPS));

        public Command StarterBriefSaveCommand => _starterBriefSaveCommand ?? (_starterBriefSaveCommand = new Command(ToolbarSaveButton_OnClicked));

		public Command StarterBriefImgListCommand => _starterBriefImgListCommand ?? (_starterBriefImgListCommand = new Command(ToolbarImagesButton_OnClicked));

		/// <summary>
		/// Checks run in order: mandatory fields first, then the future-date check, and only then
		/// save and leave the page.
		/// </summary>
		async void ToolbarSaveButton_OnClicked()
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
		/// Save this instance in order to add and edit images
		/// Also ensures that something is saved even if user presses the back button
		/// </summary>
		public async void ToolbarImagesButton_OnClicked()
		{
			if (IsFormValid())
			{
				await Save();
				var imgView = new StarterBriefImageList();
				(imgView.BindingContext as StarterBriefImageListViewModel).ParentStarterBrief = StarterBrief;
				await _navigation.PushAsync(imgView);
			}
			else
			{
				await App.UserDialogs.AlertAsync(AppResources.TxtMandatory, AppResources.TxtSystemInformation, AppResources.TxtOk);
			}
		}

		/// <summary>
		/// Hands the current selection to the popup, waits until its closed task completes, then
		/// keeps only the checked items as the new selection and updates the count text.
		/// </summary>
		public async void OnDisplayPopup()
		{
            LsrPopup popupPage = new LsrPopup();
            LsrPopupViewModel nVM = popupPage.BindingContext as LsrPopupViewModel;

			nVM.SelectedLifesavingRules = LifeSavingRuleItems;

			await _popupNavigation.PushAsync(popupPage);
			await nVM.PageClosedTask;

			await _popupNavigation.PopAllAsync();

            if (nVM.PageClosedTask.IsCompleted)
            {
                List<LsrItem> selectedLifesavingRuleItems = nVM.LifeSavingRuleItems.Where(p => p.IsChecked).ToList();

                SelectedLsr = $" {selectedLifesavingRuleItems.Count()} {AppResources.TxtLsrsSelected}";

                LifeSavingRuleItems = selectedLifesavingRuleItems;
			}
		}

		/// <summary>
		/// If the request comes back Denied, the earlier not-granted status stays, so the alert
		/// path below is taken; Unknown produces no alert.
		/// </summary>
		async void AttachGPS()
		{
			var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
			if (status != PermissionStatus.Granted)
			{
				var newStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

				// Handle the user's response
				if (newStatus != PermissionStatus.Denied)
				{
					status = newStatus;
				}
			}


			if (status == PermissionStatus.Granted)
			{
				// The placeholder text shows that a fix is in progress while the coordinates are
				// cleared.
				Latitude = AppResources.TxtAcquiring;
				Longitude = string.Empty;
				Accuracy = string.Empty;

				try
				{
					// GetCurrentLocation returns null after its own failures; reading Latitude
					// from null throws here, and that lands in the catch below, which clears the
					// fields and alerts.
					Location location = await GetCurrentLocation();

					Latitude = location.Latitude.ToString();
					Longitude = location.Longitude.ToString();
					// Accuracy is rounded to a whole number, so 12.6 becomes 13.
					Accuracy = Convert.ToInt32(location.Accuracy).ToString();
				}
				catch (Exception ex)
				{
					Error.Track(ex);
					Latitude = string.Empty;
					Longitude = string.Empty;
					Accuracy = string.Empty;
					await App.UserDialogs.AlertAsync(AppResources.TxtLocationServices, AppResources.TxtSystemInformation, AppResources.TxtClose);
				}
			}
			else if (status != PermissionStatus.Unknown)
			{
				await App.UserDialogs.AlertAsync(AppResources.TxtLocationServices, AppResources.TxtSystemInformation, AppResources.TxtClose);
			}
		}

		async Task<Location> GetCurrentLocation()
		{
			try
			{
				// Asks for the best accuracy with a 10-second timeout; any failure is tracked and
				// reported to the caller as null.
				var request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(10));
				cts = new CancellationTokenSource();
				return await Geolocation.GetLocationAsync(request, cts.Token);
			}
			// Catch one of the following exceptions:
			//   FeatureNotSupportedException
			//   FeatureNotEnabledException
			//   PermissionException
			catch (Exception ex)
			{
                Error.Track(ex);
			}

			return null;
		}
	}
}
