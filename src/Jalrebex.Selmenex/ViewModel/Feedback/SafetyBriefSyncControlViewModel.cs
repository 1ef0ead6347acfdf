/*
 * Presents the steps of a SafetyBriefSyncController as a list of rows and marks each row as its
 * result arrives. Start opens a loading dialog, creates a wait-icon row per step in both Tests and
 * _updatedTests, then after 300 ms awaits Execute. Execute subscribes to the controller's
 * ProcessResult, runs the controller, records any exception with analytics and then hides the
 * dialog. Each result is handled on the main thread: UpdateUi sets a tick or cross and rebuilds
 * Tests, and the result is passed on through ProcessResult. CloseCommand pops the modal page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Model;
using Jalrebex.Selmenex.Resx;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.Feedback
{
    public class SafetyBriefSyncControlViewModel : BaseValidationViewModel
    {
        private readonly ITestHelper _testHelper;
        private readonly ICommunicationHelper _communicationHelper;

        private ObservableCollection<Test> _tests;
        /// <summary>
        /// Rows whose Image changes; after the first result, Tests contains these same instances.
        /// </summary>
        private ObservableCollection<Test> _updatedTests;

        private SafetyBriefSyncController _connectionTests;

        private Command _closeCommand;

        /// <summary>
        /// Raised on the main thread after each controller result has updated its row.
        /// </summary>
        public EventHandler<ProcessResultArgs> ProcessResult { get; set; }

        public SafetyBriefSyncControlViewModel()
        {
            // Both services come from the app-wide provider, which returns null if a service isn't
            // registered.
            _testHelper = StartUp.ServiceProvider.GetService<ITestHelper>();
            _communicationHelper = StartUp.ServiceProvider.GetService<ICommunicationHelper>();

            Tests = new ObservableCollection<Test>();
            _updatedTests = new ObservableCollection<Test>();

            _connectionTests = new SafetyBriefSyncController(_testHelper, _communicationHelper);
        }

        public ObservableCollection<Test> Tests
        {
            get => _tests;
            set
            {
                _tests = value;
                OnPropertyChanged(nameof(Tests));
            }
        }

        /// <summary>
        /// Instantiated on first read and reused.
        /// </summary>
        public Command CloseCommand => _closeCommand ?? (_closeCommand = new Command(Close));

        public async void Start()
        {
            App.UserDialogs.ShowLoading(AppResources.TxtLoading);
            // Ids are the index plus one, so the first step's row has Id 1, which is the form
            // UpdateUi expects in args.Name.
            for (int i = 0, n = _connectionTests.Count; i < n; i++)
            {
                var item = _connectionTests[i];
                Tests.Add(new Test { Id = (i + 1), Title = item.Text, Image = "icon_wait.png" });
                _updatedTests.Add(new Test { Id = (i + 1), Title = item.Text, Image = "icon_wait.png" });
            }
            // Unwrap awaits Execute itself, so Start completes once the sync has run.
            await Task.Delay(300).ContinueWith(p => Execute()).Unwrap();
        }

        private void UpdateUi(string id, string status)
        {
            // Starts as a cross; any status other than "failed" turns it into a tick.
            var image = "cross.png";
            if (status != "failed")
            {
                image = "tick.png";
            }

            // Compares each Id's text with id, e.g. "4" marks the fourth step; First throws
            // InvalidOperationException if none matches.
            _updatedTests.First(p => p.Id.ToString() == id).Image = image;
            // Clearing and re-adding raises collection notifications, so the view redraws all
            // rows.
            Tests.Clear();
            foreach (var item in _updatedTests)
            {
                Tests.Add(item);
            }
        }

        private async void Close()
        {
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private async Task Execute()
        {
            // Subscribed before the controller runs, so results raised during the run are
            // received.
            _connectionTests.ProcessResult += (sender, args) =>
            {
                // Marshalled to the main thread because the bound collection is modified.
                Device.BeginInvokeOnMainThread(() =>
                {
                    var processResult = ProcessResult;

                    if (!args.Success)
                    {
                        UpdateUi(args.Name, "failed");
                    }
                    if (args.Success)
                    {
                        UpdateUi(args.Name, "success");
                    }

                    processResult?.Invoke(this, new ProcessResultArgs(args));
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

            App.UserDialogs.HideLoading();
        }
    }
}
