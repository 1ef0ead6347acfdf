/*
 * Runs the steps of a BestPracticeSyncController and shows each step's progress in a bound list.
 * Start adds one waiting entry per controller step to both Tests and _updatedTests, numbering them
 * from 1, and then calls Execute after a short delay. Execute subscribes to the controller's
 * results and, on the main thread, sets a tick or cross on the matching entry and rebuilds Tests.
 * It then passes the result on to ProcessResult and hides the loading dialog once the controller's
 * run ends. CloseCommand dismisses the modal page.
 */
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Model;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace Jalrebex.Selmenex.ViewModel.Feedback
    {
    public class BPSyncControlViewModel : BaseValidationViewModel
        {
        #region Declarations

        private readonly ITestHelper _testHelper;
        private readonly ICommunicationHelper _communicationHelper;

        private ObservableCollection<Model.Test> _tests;
        /// <summary>
        /// Working copy whose entries get their Image changed; Tests is refilled from it, so after
        /// the first result both lists hold the same instances.
        /// </summary>
        private ObservableCollection<Model.Test> _updatedTests;
        BestPracticeSyncController _connectionTests;
        private Command _closeCommand;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Public settable delegate rather than an event; it receives a copy of each controller
        /// result after the list has already been updated.
        /// </summary>
        public EventHandler<ProcessResultArgs> ProcessResult { get; set; }

        #endregion

        #region Constructors

        public BPSyncControlViewModel()
            {
            _testHelper = StartUp.ServiceProvider.GetService<ITestHelper>();
            _communicationHelper = StartUp.ServiceProvider.GetService<ICommunicationHelper>();
            Tests = new ObservableCollection<Model.Test>();
            _updatedTests = new ObservableCollection<Model.Test>();
            _connectionTests = new BestPracticeSyncController(_testHelper, _communicationHelper);
            }
        #endregion

        #region Public properties
        public ObservableCollection<Model.Test> Tests
            {
            get => _tests;
            set
                {
                _tests = value;
                OnPropertyChanged(nameof(Tests));
                }
            }

        /// <summary>
        /// Created on first access and cached, so every binding gets the same Command instance.
        /// </summary>
        public Command CloseCommand =>
            _closeCommand ?? (_closeCommand = new Command(Close));
        #endregion

        #region Public Methods

        /// <summary>
        /// async void, so callers cannot await it. The loading dialog shown here stays up until
        /// Execute hides it.
        /// </summary>
        public async void Start()
            {
            App.UserDialogs.ShowLoading(AppResources.TxtLoading);
            var count = _connectionTests.Count;
            for (int p = 0; p < count; p++)
                {
                var item = _connectionTests[p];
                // Id is the zero-based step position plus one. Results are matched by Name against
                // this number as text, so step index 2 gets Id 3 and is updated only by a result
                // named "3".
                Tests.Add(new Model.Test { Id = p + 1, Title = item.Text, Image = "icon_wait.png" });
                _updatedTests.Add(new Model.Test { Id = p + 1, Title = item.Text, Image = "icon_wait.png" });
                }
            // The 300 ms delay gives the waiting list time to render. Unwrap makes this await
            // finish only when Execute's own task finishes.
            await Task.Delay(300).ContinueWith(p => Execute()).Unwrap();
            }
        #endregion

        #region Private methods

        void UpdateUi(string id, string status)
            {
            string imageName = "cross.png";
            // Any status other than "failed" shows a tick.
            if (status != "failed")
                imageName = "tick.png";

            // First throws InvalidOperationException when no entry has this Id, so the result's
            // Name must match an existing entry.
            _updatedTests.First(p => p.Id.ToString() == id).Image = imageName;
            // Clearing and re-adding raises ObservableCollection change notifications, so a bound
            // list redraws with the new image.
            Tests.Clear();

            foreach (var item in _updatedTests)
                {
                Tests.Add(item);
                }
            }

        async void Close()
            {
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
            }

        async Task Execute()
            {
            //register the event
            _connectionTests.ProcessResult += (sender, args) =>
            {
                // Collection changes and subscriber calls are posted to the main thread, whichever
                // thread the controller reports from.
                Device.BeginInvokeOnMainThread(() =>
                {
                    var handler = ProcessResult;
                    if (!args.Success)
                        {
                        UpdateUi(args.Name, "failed");
                        }

                    if (args.Success)
                        {
                        UpdateUi(args.Name, "success");
                        }

                    // The snapshot taken above is invoked after UpdateUi, so subscribers see the
                    // list already updated.
                    handler?.Invoke(this, new ProcessResultArgs(args));
                });
            };

            try
            {
                await _connectionTests.Execute();
            }
            catch (Exception e)
            {
                // A failed step still ends here, so the loading dialog below is closed.
                AppCentreAnalytics.Error.Track(e);
            }

            // Reached both after a normal run and after a caught exception, so the dialog from
            // Start is always closed here.
            App.UserDialogs.HideLoading();
            }

        #endregion

        }
    }
