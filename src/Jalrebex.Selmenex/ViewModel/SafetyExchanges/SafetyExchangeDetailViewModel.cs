/*
 * Backs the detail form for one safety exchange: it loads the form, records the behaviours chosen
 * for each behaviour type, and writes the exchange and its behaviour rows through the safety
 * exchange controller. Initialize must run first: it calls Configure to fill the behaviour types
 * and divisions, then either copies an existing SafetyExchange into the bound properties and
 * rebuilds its saved behaviour choices, or applies configured defaults and a new Guid. Save copies
 * the properties back, adds or updates the exchange, then deletes and rewrites every behaviour row
 * for it. The commands check the form, then raise handler fields for the view to act on, and
 * AttachGPS fills the location fields from the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;
using Xamarin.Forms;
using DbConstants = Jalrebex.Selmenex.Core.Constants.DbConstants;
using Resx = Jalrebex.Selmenex.Resx;

namespace Jalrebex.Selmenex.ViewModel.SafetyExchanges
{
    /// <summary>
    /// The view model for one exchange. Its handler fields are plain delegate fields rather than
    /// events. The view assigns them, and each one is raised only after the form checks pass, or
    /// when a check fails.
    /// </summary>
    public class SafetyExchangeDetailViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Stays null for a new exchange until Save creates one. Save then uses SafetyExchangeId 0
        /// to choose Add over Update.
        /// </summary>
        private SafetyExchange _safetyExchange;
        private List<string> _divisionProjects;
        private string _division;
        private string _conversationHeldWith;
        private DateTime _conversationDate;
        private string _location;
        /// <summary>
        /// Holds a message such as "3 " followed by TxtSelectedBehaviours, giving the number of
        /// selected headers for behaviour type 1.
        /// </summary>
        private string _selectedItemsSafe;
        /// <summary>
        /// The same count message as _selectedItemsSafe, but for every behaviour type whose id is
        /// not 1.
        /// </summary>
        private string _selectedItemsUnSafe;
        private List<string> _allDivisions;
        private List<BehaviourType> _safetyBehaviourTypes;
        private List<SafetyBehaviourHeader> _safetyBehaviourItems;
        private string _project;
        private string _conversationResult;
        private string _accompaniedBy;
        private string _guid;

        private string _latitude;
        private string _longitude;
        private string _accuracy;
        /// <summary>
        /// Holds the token source of the latest location request. It is replaced on every call to
        /// GetCurrentLocation.
        /// </summary>
        private CancellationTokenSource cts;

        private Command _saveCommand;
        private Command _createCloseCall;
        private Command _createBestPractice;
        private Command _attachImageCommand;
        private Command _addGps;
        private readonly ISafetyExchangeController _seController;
        private readonly IConfigController _configController;

        public EventHandler<ParentEventArgs> ChildFunctionalAreaHandler;
        public EventHandler InconsistentDateTimeHandler;
        public EventHandler InvalidFormHandler;
        public EventHandler SaveHandler;
        public EventHandler OpenBehaviourInfoHandler;
        public EventHandler<IdentityEventArgs> BehaviourDisplayHandler;
        public EventHandler ImageAttachHandler;

        public SafetyExchangeDetailViewModel()
        {
            _divisionProjects = new List<string>();
            _allDivisions = new List<string>();
            // Starts as an empty list so the Filter methods search an empty collection, rather
            // than null, before Configure runs.
            SafetyBehaviourTypes = new List<BehaviourType>();
            // GetService returns null when nothing is registered for the interface, so these
            // controllers are only usable if StartUp registered them.
            _seController = StartUp.ServiceProvider.GetService<ISafetyExchangeController>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
        }

        public SafetyExchange SafetyExchange
        {
            get => _safetyExchange;
            set
            {
                if (_safetyExchange == value)
                    return;
                _safetyExchange = value;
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

        public string Division
        {
            get => _division;
            set
            {
                _division = value;
                OnPropertyChanged();
            }
        }

        public string ConversationHeldWith
        {
            get => _conversationHeldWith;
            set
            {
                _conversationHeldWith = value;
                OnPropertyChanged();
            }
        }

        public DateTime ConversationDate
        {
            get => _conversationDate;
            set
            {
                _conversationDate = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Has no change notification. It is the text that follows the count in both
        /// selected-behaviours messages, so it must be set before any count message is built.
        /// </summary>
        public string TxtSelectedBehaviours { get; set; }

        public string Location
        {
            get => _location;
            set
            {
                _location = value;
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

        /// <summary>
        /// Unlike the other properties, this one goes through SetProperty rather than assigning and
        /// raising OnPropertyChanged directly.
        /// </summary>
        public List<BehaviourType> SafetyBehaviourTypes
        {
            get => _safetyBehaviourTypes;
            set => SetProperty(ref _safetyBehaviourTypes, value);
        }

        public string ConversationResult
        {
            get => _conversationResult;
            set
            {
                _conversationResult = value;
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

        public string AccompaniedBy
        {
            get => _accompaniedBy;
            set
            {
                _accompaniedBy = value;
                OnPropertyChanged();
            }
        }

        public string Guid
        {
            get => _guid;
            set
            {
                _guid = value;
                OnPropertyChanged();
            }
        }

        #region Time and Gps

        private TimeSpan _conversationTime;

        public TimeSpan ConversationTime
        {
            get => _conversationTime;
            set
            {
                _conversationTime = value;
                OnPropertyChanged();
            }
        }

        public string SelectedItemsSafe
        {
            get => _selectedItemsSafe;
            set
            {
                _selectedItemsSafe = value;
                OnPropertyChanged();
            }
        }

        public string SelectedItemsUnSafe
        {
            get => _selectedItemsUnSafe;
            set
            {
                _selectedItemsUnSafe = value;
                OnPropertyChanged();
            }
        }

        public List<SafetyBehaviourHeader> SafetyBehaviourItems
        {
            get => _safetyBehaviourItems;
            set
            {
                _safetyBehaviourItems = value;
                OnPropertyChanged(nameof(SafetyBehaviourItems));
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

        #endregion

        #region Commands

        /// <summary>
        /// Each command is built on first access and cached by ??=, so bindings always see the same
        /// Command instance.
        /// </summary>
        public Command SaveCommand => _saveCommand ??= new Command(SaveClicked);
        public Command CreateCloseCall => _createCloseCall ??= new Command(LogCloseCall);
        public Command CreateBestPractice => _createBestPractice ??= new Command(LogBestPractice);
        public Command AttachImage => _attachImageCommand ??= new Command(AttachImageClicked);
        public Command AddGps => _addGps ??= new Command(AttachGPS);

        #endregion

        #region Model Querying

        /// <summary>
        /// Wraps UpdateSelectedBehaviours so any exception is tracked before it is rethrown to the
        /// caller. Nothing inside is awaited, so the work finishes synchronously.
        /// </summary>
        public async Task UpdateSelected(List<SafetyBehaviourHeader> safetyBehaviourOptions, string comments, int id)
        {
            try
            {
                UpdateSelectedBehaviours(safetyBehaviourOptions, comments, id);
            }
            catch (Exception ex)
            {
                Error.Track(ex);
                throw;
            }
        }

        /// <summary>
        /// Keeps only the checked headers in the matching type's Behaviours, so unchecked headers
        /// are dropped and are not written by the next save. It then refreshes the count message:
        /// id 1 writes SelectedItemsSafe and any other positive id writes SelectedItemsUnSafe. For
        /// example, four options with two checked give "2 " plus TxtSelectedBehaviours.
        /// </summary>
        public void UpdateSelectedBehaviours(IEnumerable<SafetyBehaviourHeader> safetyBehaviourOptions, string comments, int id)
        {
            // Zero and negative ids are rejected before any lookup.
            if (id <= 0)
                throw new ArgumentOutOfRangeException("id");


            var behaviourType = FilterSafetyBehaviourTypes(id);
            if (behaviourType != null)
            {
                behaviourType.Behaviours = SelectedSafetyBehaviourHeaders(safetyBehaviourOptions).ToList();
                behaviourType.Comments = comments;

                var message = BehaviourHeadersSelectedMessage(behaviourType.Behaviours.Count, TxtSelectedBehaviours);
                if (id == 1)
                    SelectedItemsSafe = message;
                else
                    SelectedItemsUnSafe = message;
            }
            else
                Error.Track(new NullReferenceException(string.Format("BehaviourType with identity:[{0}] is null", id)));
        }

        private static string BehaviourHeadersSelectedMessage(int total, string message)
        {
            return string.Format("{0} {1}", total, message);
        }

        private static IEnumerable<SafetyBehaviourHeader> SelectedSafetyBehaviourHeaders(IEnumerable<SafetyBehaviourHeader> source)
        {
            return source.Where(p => p.IsChecked);
        }

        /// <summary>
        /// Converts the string id with the ToInt extension, then uses the int overload.
        /// </summary>
        public IEnumerable<SafetyBehaviourHeader> FilterSafetyBehaviourHeaders(string typeId)
        {
            return FilterSafetyBehaviourHeaders(typeId.ToInt());
        }

        /// <summary>
        /// When no type has this id, FirstOrDefault returns null and reading Behaviours throws
        /// NullReferenceException.
        /// </summary>
        public IEnumerable<SafetyBehaviourHeader> FilterSafetyBehaviourHeaders(int typeId)
        {
            return FilterSafetyBehaviourTypes(typeId).Behaviours;
        }

        public BehaviourType FilterSafetyBehaviourTypes(int typeId)
        {
            return SafetyBehaviourTypes.FirstOrDefault(p => p.Id == typeId);
        }

        public BehaviourType FilterSafetyBehaviourTypes(string typeId)
        {
            return SafetyBehaviourTypes.FirstOrDefault(p => p.Id == typeId.ToInt());
        }

        #endregion

        #region Setup

        /// <summary>
        /// The order matters here. PopulateBehaviourTypes copies BehaviourTypes as it stands after
        /// GetBehaviourTypes returns, and PopulateDivisions reads Divisions, so it must follow the
        /// awaited GetDivisions.
        /// </summary>
        public async Task Configure()
        {
            GetBehaviourTypes();
            PopulateBehaviourTypes();
            await GetDivisions();
            PopulateDivisions();
        }

        private void PopulateBehaviourTypes()
        {
            SafetyBehaviourTypes = new List<BehaviourType>();
            SafetyBehaviourTypes = BehaviourTypes;
        }

        /// <summary>
        /// Flattens each division to its Description, so the picker list holds display strings
        /// only. SetUpProjects later matches on these same strings.
        /// </summary>
        private void PopulateDivisions()
        {
            var allDivisions = new List<string>();
            foreach (var item in Divisions)
                allDivisions.Add(item.Description);
            AllDivisions = allDivisions;
        }

        /// <summary>
        /// Rebuilds the project list for the current Division and does nothing when Division is
        /// blank. First throws InvalidOperationException when no division has that description. The
        /// projects are replaced with a new list of project descriptions.
        /// </summary>
        public void SetUpProjects()
        {
            if (string.IsNullOrWhiteSpace(Division))
                return;

            DivisionProjects.Clear();
            var division = Divisions.First(p => p.Description == Division);
            if (division != null)
                DivisionProjects = division.Projects.Select(p => p.Description).ToList();
        }

        /// <summary>
        /// Configure has to finish first, because PopulateBehaviourOptions and SetUpDefaults read
        /// the behaviour types and divisions it loads.
        /// </summary>
        public async Task Initialize()
        {
            await Configure();

            if (SafetyExchange != null)
            {
                // Parses the stored string, which Save writes in round-trip "o" form with an
                // offset. ConversationTime is not read from the exchange here.
                ConversationDate = DateTime.Parse(SafetyExchange.ConversationDate);
                Division = SafetyExchange.Division;

                Location = SafetyExchange.Location;
                ConversationHeldWith = SafetyExchange.ConversationHeldWith;
                Project = SafetyExchange.Project;
                ConversationResult = SafetyExchange.ConversationResult;
                AccompaniedBy = SafetyExchange.AccompaniedBy;
                Guid = SafetyExchange.Guid;

                Longitude = SafetyExchange.Longitude;
                Latitude = SafetyExchange.Latitude;
                Accuracy = SafetyExchange.Accuracy;

                await PopulateBehaviourOptions();
            }
            else
            {
                await SetUpDefaults();
                // A new exchange gets its Guid here. The Guid is kept in the view model and copied
                // onto the exchange by Save.
                Guid = System.Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Reverses SaveSafetyBehaviourItems. It reads the exchange's stored rows and marks the
        /// matching headers and items as chosen in SafetyBehaviourTypes. Any exception is only
        /// tracked, so the form still opens with whatever was rebuilt before the failure. When
        /// there are no rows, the count messages are left unchanged.
        /// </summary>
        private async Task PopulateBehaviourOptions()
        {
            try
            {
                var behavioursFromDb = await _seController.GetSafetyExchangeBehavioursById(SafetyExchange.SafetyExchangeId);
                if (behavioursFromDb.Any())
                {
                    foreach (var btype in BehaviourTypes)
                    {
                        //Get all exchange behaviours from the database that correspond to behaviourType
                        var feb = behavioursFromDb.Where(p => p.BehaviourTypeId == btype.Id).ToList();
                        foreach (var exb in feb)
                        {
                            //Get the behaviour options from the BehaviourType Behaviours
                            var opt = SafetyBehaviourTypes
                                .FirstOrDefault(p => p.Id == btype.Id)
                                .Behaviours
                                .FirstOrDefault(l => l.Id == exb.HeaderId);

                            //If the behaviour from the config db does not exist, it must be part of another config, so populate it
                            //This will be usefull for any behaviour given a new config
                            if (opt == null)
                            {
                                // A header-only row (ItemId -1) keeps its ConfigId, so the next
                                // save writes it back as a header row. A header rebuilt from an
                                // item row gets ConfigId 0 and is written back only through its
                                // items. For example, a row with HeaderId 5, ItemId -1 and
                                // ConfigId 3 becomes header 5 with ConfigId 3 and no items.
                                opt = new SafetyBehaviourHeader
                                {
                                    ConfigId = exb.ItemId == -1 ? exb.ConfigId : 0, //If the exchange behaviour is a header then we will set the config here
                                    Id = exb.HeaderId,
                                    IsChecked = true,
                                    Items = new List<SafetyBehaviourItem>()
                                };

                                // Only item rows add a choice. The item keeps the row's ConfigId.
                                if (exb.ItemId != -1)
                                {
                                    var item = new SafetyBehaviourItem
                                    {
                                        Id = exb.ItemId,
                                        ConfigId = exb.ConfigId,//Return the config where the exchange beahviour item is defined otherwise config lookups on the choices will fail
                                        IsChecked = true
                                    };
                                    opt.Items.Add(item);
                                }

                                var type = SafetyBehaviourTypes
                                    .FirstOrDefault(p => p.Id == btype.Id);
                                type.Behaviours.Add(opt);
                                // Comments are copied from each row in turn, so the type ends up
                                // with the comment of its last row. Save writes the same comment
                                // to every row of a type.
                                type.Comments = exb.Comments;
                            }
                            else
                            {
                                // The option exists in the current configuration, so only the
                                // saved item is added to it. Rows with ItemId -1 add nothing here.
                                // The type's comments come from the saved rows here too.
                                SafetyBehaviourTypes.FirstOrDefault(p => p.Id == btype.Id).Comments = exb.Comments;
                                if (exb.ItemId != -1)
                                {
                                    //Get the behaviour choice
                                    var item = new SafetyBehaviourItem
                                    {
                                        Id = exb.ItemId,
                                        ConfigId = exb.ConfigId,
                                        IsChecked = true
                                    };
                                    opt.Items.Add(item);
                                }
                            }
                        }

                        //get the behaviour headers that have at least one item selected
                        if (btype.Id == 1)
                            SelectedItemsSafe = string.Format("{0} {1}", CountBehavioursFromDb(feb), TxtSelectedBehaviours);
                        else
                            SelectedItemsUnSafe = string.Format("{0} {1}", CountBehavioursFromDb(feb), TxtSelectedBehaviours);
                    }
                }

            }
            catch (Exception ex)
            {
                AppCentreAnalytics.Error.Track(ex);
            }
        }

        /// <summary>
        /// Materialises the rows once, then counts the distinct HeaderId values. An empty source
        /// gives 0.
        /// </summary>
        private static int CountBehavioursFromDb(IEnumerable<SafetyExchangeBehaviour> source)
        {
            var result = source.ToList();
            if (result.Any())
            {
                //count behavior wich have distinct headers
                return result
                    .Select(p => p.HeaderId)
                    .Distinct()
                    .Count();
            }
            return 0;
        }

        private async Task SetUpDefaults()
        {
            // Uses one DateTime.Now reading for both the date and the time, so the two cannot come
            // from different moments.
            var dateNow = DateTime.Now;
            ConversationDate = dateNow;
            ConversationTime = dateNow.TimeOfDay;
            var resp = await _configController.GetValue(DbConstants.ConfigDb.DefaultLanguage);
            var division = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
            // A stored value of "-1" means no default. The project default is read only after a
            // division default is applied and SetUpProjects has filled DivisionProjects.
            if (division != "-1")
            {
                Division = division;
                SetUpProjects();
                var project = await _configController.GetValue(DbConstants.ConfigDb.DefaultProject);
                if (project != "-1")
                    Project = project;
            }
        }

        #endregion

        #region Saving

        /// <summary>
        /// Copies the bound properties onto the exchange, creating it first when none is loaded. It
        /// persists the exchange, then rewrites its behaviour rows. ConversationTime is not stored
        /// on the exchange.
        /// </summary>
        public async Task Save()
        {
            if (SafetyExchange == null)
                SafetyExchange = new SafetyExchange();

            SafetyExchange.ConversationHeldWith = ConversationHeldWith;
            // Keeps only the date at midnight. The cast to DateTimeOffset adds the device's local
            // offset, so the stored text has the form yyyy-MM-ddT00:00:00.0000000+hh:mm.
            SafetyExchange.ConversationDate = ((DateTimeOffset)ConversationDate.Date.Date).ToString("o");
            SafetyExchange.ConversationResult = ConversationResult;

            SafetyExchange.Location = Location;
            // A new UniqueId is generated on every save, while Guid keeps the identity set by
            // Initialize.
            SafetyExchange.UniqueId = System.Guid.NewGuid().ToString();
            SafetyExchange.Guid = Guid;
            SafetyExchange.AccompaniedBy = AccompaniedBy;

            SafetyExchange.Longitude = Longitude;
            SafetyExchange.Latitude = Latitude;
            SafetyExchange.Accuracy = Accuracy;

            // On iOS and Android the name comes from the platform's ILocalizeTimezone service.
            // Elsewhere the local standard time zone name is kept.
            var timeZone = System.TimeZoneInfo.Local.StandardName;
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                timeZone = DependencyService.Get<ILocalizeTimezone>().GetTimeZone();
            }
            SafetyExchange.TimeZone = timeZone;


            // A null Division or Project leaves the exchange's earlier value in place.
            if (Division != null)
                SafetyExchange.Division = Division;
            if (Project != null)
                SafetyExchange.Project = Project;

            if (SafetyExchange.SafetyExchangeId == 0)
                await _seController.Add(SafetyExchange);
            else
                await _seController.Update(SafetyExchange);

            // Must run after Add or Update, because every behaviour row takes the SafetyExchangeId
            // held by SafetyExchange at this point.
            await SaveSafetyBehaviourItems();
        }

        /// <summary>
        /// Replaces, rather than merges, the stored behaviours: all rows for the exchange are
        /// deleted, then one row is added per checked item. A header with no checked items gets a
        /// single ItemId -1 row, but only when its ConfigId is not 0. For example, a header with
        /// two checked items gives two rows and no header row.
        /// </summary>
        private async Task SaveSafetyBehaviourItems()
        {
            var item = SafetyExchange;
            //removes all related behaviour
            await _seController.DeleteAllSafetyExchangeBehaviours(item.SafetyExchangeId);
            foreach (var behaviourType in SafetyBehaviourTypes)
            {
                foreach (var behaviourHeaders in behaviourType.Behaviours)
                {
                    var behaviourItems = behaviourHeaders.Items
                        .Where(p => p.IsChecked)
                        .ToList();

                    //If no items are selected, store the header
                    //The configId has to match for it to be saved
                    if (!behaviourItems.Any() && behaviourHeaders.ConfigId != 0)
                    {
                        // Whitespace-only type comments are stored as an empty string. The same
                        // rule applies to the item rows below.
                        var vsEb = new SafetyExchangeBehaviour
                        {
                            SafetyExchangeId = item.SafetyExchangeId,
                            HeaderId = behaviourHeaders.Id,
                            ItemId = -1,
                            ConfigId = behaviourHeaders.ConfigId,
                            UniqueId = System.Guid.NewGuid().ToString(),
                            BehaviourTypeId = behaviourType.Id,
                            Comments = string.IsNullOrWhiteSpace(behaviourType.Comments) ? "" : behaviourType.Comments
                        };
                        await _seController.Add(vsEb);
                    }

                    //Sets the highest level headers
                    foreach (var behaviourItem in behaviourItems)
                    {
                        var behaviourEx = new SafetyExchangeBehaviour
                        {
                            SafetyExchangeId = item.SafetyExchangeId,
                            HeaderId = behaviourHeaders.Id,
                            ItemId = behaviourItem.Id,
                            ConfigId = behaviourItem.ConfigId,
                            UniqueId = System.Guid.NewGuid().ToString(),
                            BehaviourTypeId = behaviourType.Id,
                            Comments = string.IsNullOrWhiteSpace(behaviourType.Comments) ? "" : behaviourType.Comments
                        };
                        await _seController.Add(behaviourEx);
                    }
                }
            }
        }

        /// <summary>
        /// Five fields are required. IsNullOrEmpty lets whitespace-only text pass, and the GPS
        /// fields are optional.
        /// </summary>
        public bool IsFormValid()
        {
            if (string.IsNullOrEmpty(ConversationHeldWith))
                return false;
            if (string.IsNullOrEmpty(Location))
                return false;
            if (string.IsNullOrEmpty(ConversationResult))
                return false;
            if (string.IsNullOrEmpty(Division))
                return false;
            if (string.IsNullOrEmpty(Project))
                return false;

            return true;
        }

        public bool DateConsistent()
        {
            // Compares midnight of the chosen date with the current moment. Any date up to today
            // passes, and tomorrow fails.
            return ConversationDate.Date.Date <= DateTimeOffset.Now;
        }

        #endregion

        #region Events

        /// <summary>
        /// Checks the form before the date, so at most one failure handler is raised. This method
        /// does not call Save itself.
        /// </summary>
        private void SaveClicked()
        {
            var args = new EventArgs();
            if (!IsFormValid())
            {
                OnFormInvalid(args);
                return;
            }

            if (!DateConsistent())
            {
                OnInconsistentDateTime(args);
                return;
            }

            OnSave(args);
        }

        /// <summary>
        /// Runs the same checks as SaveClicked, then saves before raising
        /// ChildFunctionalAreaHandler. The child record is given the saved exchange's Guid,
        /// division, project, location and stored date. The event time is formatted with the short
        /// time pattern "t".
        /// </summary>
        private async Task LogFunctionalArea(string functionalArea)
        {
            var args = new EventArgs();
            if (!IsFormValid())
            {
                OnFormInvalid(args);
                return;
            }

            if (!DateConsistent())
            {
                OnInconsistentDateTime(args);
                return;
            }

            await Save();
            var eventDateTime = GetEventDateTime();
            var parentEventArgs =
                   new ParentEventArgs(functionalArea, SafetyExchange.Guid, SafetyExchange.Division,
                       SafetyExchange.Project, SafetyExchange.Location,
                       SafetyExchange.ConversationDate, eventDateTime.ToString("t"));

            OnFunctionalAreaCreate(parentEventArgs);
        }

        /// <summary>
        /// As an async void handler, any exception from LogFunctionalArea is raised on the calling
        /// synchronisation context rather than returned to a caller.
        /// </summary>
        private async void LogCloseCall()
        {
            await LogFunctionalArea("closecall");
        }

        private async void LogBestPractice()
        {
            await LogFunctionalArea("bestpractice");
        }

        private DateTimeOffset GetEventDateTime()
        {
            // Hands the date, the chosen ConversationTime and the current time to the
            // GetEventDateTime extension, which builds the event moment.
            return ConversationDate.Date.GetEventDateTime(ConversationTime, DateTime.Now);
        }

        private void AttachImageClicked()
        {
            var args = new EventArgs();
            if (!IsFormValid())
            {
                OnFormInvalid(args);
                return;
            }

            if (!DateConsistent())
            {
                OnInconsistentDateTime(args);
                return;
            }

            OnImageAttach(args);
        }

        /// <summary>
        /// Passes the behaviour type id through to BehaviourDisplayHandler unchanged.
        /// </summary>
        public void OnDisplayPopup(string typeId)
        {
            OnDisplayBehaviour(new IdentityEventArgs(typeId));
        }

        protected void OnFunctionalAreaCreate(ParentEventArgs e)
        {
            ChildFunctionalAreaHandler?.Invoke(this, e);
        }

        protected void OnFormInvalid(EventArgs e)
        {
            InvalidFormHandler?.Invoke(this, e);
        }

        protected void OnInconsistentDateTime(EventArgs e)
        {
            InconsistentDateTimeHandler?.Invoke(this, e);
        }
        protected void OnSave(EventArgs e)
        {
            SaveHandler?.Invoke(this, e);
        }

        protected void OnDisplayBehaviour(IdentityEventArgs e)
        {
            BehaviourDisplayHandler?.Invoke(this, e);
        }

        protected void OnImageAttach(EventArgs e)
        {
            ImageAttachHandler?.Invoke(this, e);
        }

        #endregion

        #region GPS

        /// <summary>
        /// Asks for location permission only when it is not already granted. A Denied answer leaves
        /// the earlier status, so the alert below is still shown unless that status was Unknown.
        /// Any other answer replaces the status.
        /// </summary>
        private async void AttachGPS()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                var request = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

                if (request != PermissionStatus.Denied)
                    status = request;
            }

            if (status == PermissionStatus.Granted)
            {
                // Shows the acquiring text and clears the other two fields while the request is in
                // progress.
                Latitude = Resx.AppResources.TxtAcquiring;
                Longitude = string.Empty;
                Accuracy = string.Empty;

                try
                {
                    // When GetCurrentLocation returns null, reading Latitude throws, so the catch
                    // block clears the fields and shows the alert.
                    var location = await GetCurrentLocation();
                    Latitude = location.Latitude.ToString();
                    Longitude = location.Longitude.ToString();
                    // Convert.ToInt32 rounds half to even, so an accuracy of 12.5 becomes "12" and
                    // 13.5 becomes "14".
                    Accuracy = Convert.ToInt32(location.Accuracy).ToString();
                }
                catch (Exception ex)
                {
                    Error.Track(ex);
                    Latitude = string.Empty;
                    Longitude = string.Empty;
                    Accuracy = string.Empty;
                    await App.UserDialogs.AlertAsync(Resx.AppResources.TxtLocationServices, Resx.AppResources.TxtSystemInformation, Resx.AppResources.TxtClose);
                }
            }

            else if (status != PermissionStatus.Unknown)
            {
                await App.UserDialogs.AlertAsync(Resx.AppResources.TxtLocationServices, Resx.AppResources.TxtSystemInformation, Resx.AppResources.TxtClose);
            }
        }

        /// <summary>
        /// Requests a high-accuracy fix with a ten-second timeout. Each known failure type is
        /// tracked separately, and every failure returns null rather than throwing, which leaves
        /// AttachGPS to handle the null.
        /// </summary>
        private async Task<Location> GetCurrentLocation()
        {
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));
                cts = new CancellationTokenSource();
                return await Geolocation.GetLocationAsync(request, cts.Token);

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
            catch (Exception ex)
            {
                Error.Track(ex);
            }

            return null;
        }
        #endregion
    }
}
