/*
 * Displays each step of a SafetyInspectionSyncController as a row and updates its icon as results
 * come in. Start shows the loading dialog, adds a wait-icon row per step to Tests and
 * _updatedTests, then after 300 ms runs Execute. Execute hooks the controller's ProcessResult and
 * awaits the controller. It logs any exception to analytics and then hides the loading dialog.
 * Results are handled on the main thread: UpdateUi sets a tick or cross on the row whose Id equals
 * the result name, and ProcessResult is raised for listeners. CloseCommand closes the modal page.
 */
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Model;
using Jalrebex.Selmenex.Resx;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.Feedback
{
    public class SISyncControlViewModel : BaseValidationViewModel
    {
        private readonly ITestHelper _testHelper;
        private readonly ICommunicationHelper _communicationHelper;

        private ObservableCollection<Test> _tests;
        /// <summary>
        /// Rows edited in place by UpdateUi; Tests is rebuilt from these objects after every
        /// result.
        /// </summary>
        private ObservableCollection<Test> _updatedTests;

        private SafetyInspectionSyncController _connectionTests;

        private Command _closeCommand;

        /// <summary>
        /// Fires on the main thread for each controller result, after its row has been updated.
        /// </summary>
        public EventHandler<ProcessResultArgs> ProcessResult { get; set; }

        public SISyncControlViewModel()
        {
            // Resolved through the app-wide service provider; a missing registration yields null.
            _testHelper = StartUp.ServiceProvider.GetService<ITestHelper>();
            _communicationHelper = StartUp.ServiceProvider.GetService<ICommunicationHelper>();

            Tests = new ObservableCollection<Test>();
            _updatedTests = new ObservableCollection<Test>();

            _connectionTests = new SafetyInspectionSyncController(_testHelper, _communicationHelper);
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
        /// Built on first access and cached.
        /// </summary>
        public Command CloseCommand => _closeCommand ?? (_closeCommand = new Command(Close));

        public async void Start()
        {
            App.UserDialogs.ShowLoading(AppResources.TxtLoading);
            // Row Ids start at 1, so the controller's third step, at index 2, gets Id 3.
            for (int i = 0, n = _connectionTests.Count; i < n; i++)
            {
                var item = _connectionTests[i];
                Tests.Add(new Test { Id = (i + 1), Title = item.Text, Image = "icon_wait.png" });
                _updatedTests.Add(new Test { Id = (i + 1), Title = item.Text, Image = "icon_wait.png" });
            }
            // Unwrap awaits Execute itself, so Start returns once the sync has finished.
            await Task.Delay(300).ContinueWith(p => Execute()).Unwrap();
        }

        private async Task Execute()
        {
            // Attached before the controller's Execute so that results raised during the run are
            // received.
            _connectionTests.ProcessResult += (sender, args) =>
            {
                // The handler posts its work to the main thread because it changes the bound Tests
                // collection.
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

        private void UpdateUi(string id, string status)
        {
            var image = "cross.png";
            // A tick is used for any status except "failed".
            if (status != "failed")
            {
                image = "tick.png";
            }

            // args.Name must equal an Id as text, e.g. "1" for the first step; First throws
            // InvalidOperationException when no row matches.
            _updatedTests.First(p => p.Id.ToString() == id).Image = image;
            // Refilling Tests raises collection notifications, so the view shows the updated
            // icons.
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
    }
}
