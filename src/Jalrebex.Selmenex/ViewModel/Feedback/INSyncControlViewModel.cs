/*
 * Runs the steps of an InnovationSyncController and shows each step's status in the list bound to
 * Tests. Start creates one waiting entry per step, with Id equal to position plus one, in both
 * Tests and _updatedTests, and then runs Execute after a short delay. When the controller reports
 * a result, the entry whose Id matches the result's Name gets a tick or cross on the main thread.
 * Tests is then rebuilt from _updatedTests and the result is re-raised through ProcessResult. The
 * loading dialog ends when the controller's run ends.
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
    public class INSyncControlViewModel : BaseValidationViewModel
        {

        #region Declarations

        private readonly ITestHelper _testHelper;
        private readonly ICommunicationHelper _communicationHelper;

        private ObservableCollection<Test> _tests;
        /// <summary>
        /// Entries in this list get their Image replaced. Tests is repopulated from it, so both
        /// lists share instances once the first result arrives.
        /// </summary>
        private ObservableCollection<Test> _updatedTests;
        readonly InnovationSyncController _connectionTests;
        private Command _closeCommand;

        #endregion

        #region Event Handlers

        /// <summary>
        /// A settable delegate, not an event. It receives each controller result after the
        /// on-screen list has been refreshed.
        /// </summary>
        public EventHandler<ProcessResultArgs> ProcessResult { get; set; }

        #endregion

        #region Constructors

        public INSyncControlViewModel()
            {
            _testHelper = StartUp.ServiceProvider.GetService<ITestHelper>();
            _communicationHelper = StartUp.ServiceProvider.GetService<ICommunicationHelper>();
            Tests = new ObservableCollection<Test>();
            _updatedTests = new ObservableCollection<Test>();
            _connectionTests = new InnovationSyncController(_testHelper, _communicationHelper);
            }

        #endregion

        #region Public properties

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
        /// Lazily created and cached for the lifetime of the view model.
        /// </summary>
        public Command CloseCommand =>
            _closeCommand ?? (_closeCommand = new Command(Close));
        #endregion

        #region Public Methods
        /// <summary>
        /// async void, so its completion cannot be awaited. Because the delayed Execute call is
        /// unwrapped, this method's work ends only when Execute's does.
        /// </summary>
        public async void Start()
            {
            App.UserDialogs.ShowLoading(AppResources.TxtLoading);
            var count = _connectionTests.Count;

            for (int p = 0; p < count; p++)
                {
                var item = _connectionTests[p];
                // Ids start at 1, so the third step (index 2) has Id 3 and is matched by a result
                // named "3".
                Tests.Add(new Test { Id = p + 1, Title = item.Text, Image = "icon_wait.png" });
                _updatedTests.Add(new Test { Id = p + 1, Title = item.Text, Image = "icon_wait.png" });
                }

            //***** allow the test to render then start
            await Task.Delay(300).ContinueWith(p => Execute()).Unwrap();
            }
        #endregion

        #region Private methods

        /// <summary>
        /// Pops the modal page this view model is shown in.
        /// </summary>
        async void Close()
            {
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
            }

        /// <summary>
        /// Attaches the result handler first, so every step's outcome reaches the list.
        /// </summary>
        async Task Execute()
            {
            //register the event
            _connectionTests.ProcessResult += (sender, args) =>
            {
                // Each update is marshalled to the main thread, since Tests is bound to the UI.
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

                    // Raised after the list update with a new ProcessResultArgs that wraps the
                    // controller's args.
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

            // Runs after success or after a caught exception, closing the dialog opened in Start.
            App.UserDialogs.HideLoading();
            }

        /// <summary>
        /// Updates one entry's image, then rebuilds the bound list from the working copy.
        /// </summary>
        void UpdateUi(string id, string status)
            {
            string imageName = "cross.png";
            // A tick for any status except the exact string "failed".
            if (status != "failed")
                imageName = "tick.png";

            // First throws InvalidOperationException when no entry has this Id, so result Names
            // have to match the numbers set in Start.
            _updatedTests.First(p => p.Id.ToString() == id).Image = imageName;
            // Rebuilding through Clear and Add fires collection notifications, so the view redraws
            // the changed image.
            Tests.Clear();

            foreach (var item in _updatedTests)
                {
                Tests.Add(item);
                }
            }
        #endregion
        }
    }
