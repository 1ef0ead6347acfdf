/*
 * Backs the page that creates or edits one innovation record. Configure has to run after the
 * Innovation property is set. It loads the division choices, then either copies the stored record
 * into the bindable fields or fills them with the current date and time and the configured default
 * division. The SaveInnovation command checks the mandatory fields and rejects a moment in the
 * future, then writes the fields back, adds or updates the record through IInnovationController
 * and pops the page. Dates and times are kept on the record as formatted strings, so loading has
 * to reverse the formats used when saving.
 */
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Command = Xamarin.Forms.Command;
using INavigation = Xamarin.Forms.INavigation;

namespace Jalrebex.Selmenex.ViewModel.Innovations
    {
    public class InnovationDetailViewModel : ProjectBaseViewModel
        {

        #region Declarations

        /// <summary>
        /// Null means a new record; Save creates one when needed.
        /// </summary>
        Innovation _innovation;
        string _selectedDivision;
        List<string> _divisionOptions;
        string _innovationDescription;
        string _innovationBenefits;
        DateTime _innovationDate;
        TimeSpan _innovationTime;
        Command _saveInnovationCommand;
        INavigation _navigation;
        readonly IInnovationController _iController;
        readonly IConfigController _configController;

        #endregion

        #region Constructors

        /// <summary>
        /// Both controllers come from the application's service provider, which returns null for
        /// any type that is not registered.
        /// </summary>
        public InnovationDetailViewModel(INavigation nav)
            {
            Title = AppResources.TxtDetails;
            _navigation = nav;
            _iController = StartUp.ServiceProvider.GetService<IInnovationController>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
            }

        #endregion

        #region Public properities
        public Innovation Innovation
            {
            get { return _innovation; }
            set
                {
                _innovation = value;
                OnPropertyChanged(nameof(Innovation));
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

        public string InnovationDescription
            {
            get => _innovationDescription;
            set
                {
                _innovationDescription = value;
                OnPropertyChanged(nameof(InnovationDescription));
                }
            }

        public string InnovationBenefits
            {
            get => _innovationBenefits;
            set
                {
                _innovationBenefits = value;
                OnPropertyChanged(nameof(InnovationBenefits));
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

        public DateTime InnovationDate
            {
            get => _innovationDate;
            set
                {
                _innovationDate = value;
                OnPropertyChanged(nameof(InnovationDate));
                }
            }

        public TimeSpan InnovationTime
            {
            get => _innovationTime;
            set
                {
                _innovationTime = value;
                OnPropertyChanged(nameof(InnovationTime));
                }
            }

        public Command SaveInnovation
           => _saveInnovationCommand ??
              (_saveInnovationCommand = new Command(InnovationSave));

        #endregion

        #region Public methods

        /// <summary>
        /// Divisions are loaded first, so DivisionOptions exists before SelectedDivision is set.
        /// SelectDefaultDivision is async void and not awaited, so for a new record the default
        /// division can arrive after this method returns.
        /// </summary>
        public async Task Configure()
            {

            await SetUpComboBoxes();
            if (Innovation != null)
                {
                LoadInnovationDetails();
                }
            else

                {
                DateTime dateTimeSrv = DateTime.Now;
                InnovationTime = dateTimeSrv.TimeOfDay;
                InnovationDate = dateTimeSrv;
                SelectDefaultDivision();
                }

            }

        #endregion

        #region Private methods
        async Task SetUpComboBoxes()
            {
            await GetDivisions();
            PopulateDivisionOptions();
            }

        void PopulateDivisionOptions()
            {
            // Only the description strings are kept, so the picker and SelectedDivision work with
            // descriptions.
            DivisionOptions = Divisions.Select(d => d.Description).ToList();
            }

        bool FormIsValid()
            {
            // Whitespace-only text counts as missing.
            if (string.IsNullOrWhiteSpace(InnovationDescription))
                {
                return false;
                }

            if (string.IsNullOrWhiteSpace(InnovationBenefits))
                {
                return false;
                }
            // Only null is rejected, so an empty string selection passes.
            if (SelectedDivision == null)
                {
                return false;
                }

            return true;
            }

        bool DateConsistent()
            {
            // The time is formatted with the general TimeSpan pattern and parsed back, which gives
            // the same time of day. For example, 14:30 on today's date counts as future, and
            // therefore invalid, while the clock still reads 09:00.
            string timeString = InnovationTime.ToString("g");
            DateTimeOffset sendTime = InnovationDate.Date + TimeSpan.Parse(timeString);
            if (sendTime > DateTimeOffset.Now)
                {
                return false;
                }
            return true;
            }

        async void InnovationSave()
            {
            if (FormIsValid())
                {
                // Saving and leaving the page happen only when both checks pass; PopAsync runs
                // after Save completes.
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

        async Task Save()
            {
            if (Innovation == null)
                {
                Innovation = new Innovation();
                }

            SaveInnovationDetails();
            // An InnovationId of 0 marks a record never stored, which is added; any other value is
            // updated in place.
            if (Innovation.InnovationId == 0)
                await _iController.Add(Innovation);
            else
                {
                await _iController.Update(Innovation);
                }
            }

        void SaveInnovationDetails()
            {
            string timeString = InnovationTime.ToString("g");
            // Marking the value as Local gives the DateTimeOffset the device's UTC offset.
            DateTimeOffset sendTime = DateTime.SpecifyKind(InnovationDate.Date + TimeSpan.Parse(timeString), DateTimeKind.Local);
            // "t" uses the current culture's short time pattern, which LoadInnovationDetails
            // parses with ParseExact.
            Innovation.EventTime = sendTime.ToString("t");

            // "O" is the round-trip format, carrying the full date, time and UTC offset.
            Innovation.EventDate = sendTime.ToString("O");
            // A new Guid is assigned on every save, including saves of an existing record.
            Innovation.UniqueId = Guid.NewGuid().ToString();
            string timeZone = TimeZoneInfo.Local.StandardName;
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS || Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
                {
                // On iOS and Android the platform ILocalizeTimezone service replaces the
                // StandardName fallback.
                timeZone = Xamarin.Forms.DependencyService.Get<DependancyInterfaces.ILocalizeTimezone>().GetTimeZone();
                }
            Innovation.TimeZone = timeZone;
            Innovation.Division = SelectedDivision;
            Innovation.BenefitsAndGains = InnovationBenefits;
            Innovation.Description = InnovationDescription;
            }

        async void SelectDefaultDivision()
            {
            string storedValue = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
            // "-1" is the stored marker for no default; any other value, including null, is
            // assigned.
            if (storedValue != "-1")
                {
                SelectedDivision = storedValue;
                }
            }

        void LoadInnovationDetails()
            {
            SelectedDivision = Innovation.Division;
            InnovationBenefits = Innovation.BenefitsAndGains;
            InnovationDescription = Innovation.Description;
            try
                {
                // Parsing the round-trip string yields a local DateTime. Only its date part is
                // used later, by DateConsistent and SaveInnovationDetails.
                InnovationDate = DateTime.Parse(Innovation.EventDate, CultureInfo.CurrentCulture);
                // Parsing succeeds only if the current short time pattern matches the one used
                // when saving; a culture change between save and load lands in the catch below.
                InnovationTime = DateTime.ParseExact(Innovation.EventTime, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, CultureInfo.CurrentCulture).TimeOfDay;
                }
            catch (FormatException fe)
                {
                // Unreadable stored values are reported, and the form falls back to the current
                // date and time instead of failing to open.
                Error.Track(fe);
                var now = DateTime.Now;
                InnovationDate = now.Date;
                InnovationTime = now.TimeOfDay;
                }
            }
            #endregion
        }
    }
