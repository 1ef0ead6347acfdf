/*
 * Runs a ThirdPartyRequestSyncController and lists its steps as rows that change from a wait icon
 * to a tick or cross as results arrive. Start shows a please-wait dialog, fills Tests and
 * _updatedTests, and after 300 ms awaits Execute. Execute subscribes to the controller's
 * ProcessResult, runs the controller and hides the dialog when the run ends. Results are handled
 * on the main thread, where UpdateUi marks the matching row and ProcessResult is raised for
 * listeners. Closing reads the stored token and, if it is "-1", opens the request page; for any
 * other value it opens the confirmation page.
 */
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Model;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.Feedback
{
    using Application = Xamarin.Forms.Application;
    public class ThirdPartyRequestControlViewModel : BaseValidationViewModel
    {
        private readonly ITestHelper _testHelper;

        private ObservableCollection<Test> _tests;
        /// <summary>
        /// Rows edited by UpdateUi; Tests holds these same objects after the first result.
        /// </summary>
        private ObservableCollection<Test> _updatedTests;

        private ThirdPartyRequestSyncController _connectionTests;

        private Command _closeCommand;

        /// <summary>
        /// Raised on the main thread after each controller result has updated its row.
        /// </summary>
        public EventHandler<ProcessResultArgs> ProcessResult { get; set; }

        /// <summary>
        /// Used only by Close to read the stored token.
        /// </summary>
        private IConfigController _configController;
        public ThirdPartyRequestControlViewModel()
        {
            // Unlike the other helpers, the controller here is built from the test helper alone;
            // GetService returns null for unregistered services.
            _testHelper = StartUp.ServiceProvider.GetService<ITestHelper>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();

            Tests = new ObservableCollection<Test>();
            _updatedTests = new ObservableCollection<Test>();

            _connectionTests = new ThirdPartyRequestSyncController(_testHelper);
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
        /// Built on first read and reused afterwards.
        /// </summary>
        public Command CloseCommand => _closeCommand ?? (_closeCommand = new Command(Close));

        public async void Start()
        {
            App.UserDialogs.ShowLoading(AppResources.TxtPleaseWait);

            // Row Ids are the step index plus one, e.g. index 0 gives Id 1, which UpdateUi matches
            // against args.Name.
            for (int i = 0, n = _connectionTests.Count; i < n; i++)
            {
                var item = _connectionTests[i];
                Tests.Add(new Test { Id = (i + 1), Title = item.Text, Image = "icon_wait.png" });
                _updatedTests.Add(new Test { Id = (i + 1), Title = item.Text, Image = "icon_wait.png" });
            }
            // Unwrap awaits Execute itself, so Start returns once the sync has finished.
            await Task.Delay(300).ContinueWith(p => Execute()).Unwrap();
        }

        private void UpdateUi(string id, string status)
        {
            var image = "cross.png";
            // Every status except "failed" gets a tick.
            if (status != "failed")
            {
                image = "tick.png";
            }

            // id must be an Id in text form, e.g. "2" for the second step; First throws
            // InvalidOperationException when no row matches.
            _updatedTests.First(p => p.Id.ToString() == id).Image = image;
            // Clearing and re-adding raises collection notifications, so the view redraws each
            // row's icon.
            Tests.Clear();
            foreach (var item in _updatedTests)
            {
                Tests.Add(item);
            }
        }

        private async Task Execute()
        {
            // Subscribed before the controller runs, so results raised during the run reach this
            // view model.
            _connectionTests.ProcessResult += (sender, args) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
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

        private async void Close()
        {
            // A token other than "-1" leads to the confirmation page; "-1" leads to the request
            // page.
            if (await _configController.GetValue(DbConstants.ConfigDb.Token) != "-1")
            {
                // The sync page is popped first, so the confirmation page replaces it on the modal
                // stack.
                await Application.Current.MainPage.Navigation.PopModalAsync();
                await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new ThirdPartyConfirmation()));

            }
            else
            {

                // No pop happens here, so the request page is pushed on top of the still-open sync
                // page.
                await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new ThirdPartyRequest()));
            }
        }
    }
}
