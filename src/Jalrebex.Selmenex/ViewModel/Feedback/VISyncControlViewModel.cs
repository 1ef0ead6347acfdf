/*
 * Shows a modal list of checks run by a sync controller and marks each row as its check finishes.
 * Start fills two parallel collections with one waiting row per controller entry. After a short
 * delay it calls Execute, which subscribes to the controller's results, runs the controller and
 * hides the loading dialog. Each result is handled on the main thread: the matching row in the
 * second collection gets a tick or a cross, the visible collection is rebuilt from it, and the
 * result is passed on through ProcessResult.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Dto;
using Jalrebex.Selmenex.Model;
using Jalrebex.Selmenex.Resx;

using Microsoft.Extensions.DependencyInjection;
using Jalrebex.Selmenex.Helpers;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.Feedback
{
    public class VISyncControlViewModel : BaseValidationViewModel
    {
     
        private readonly ITestHelper _testHelper;

        private readonly ICommunicationHelper _communicationHelper;
       
        public EventHandler<ProcessResultArgs> ProcessResult { get; set; }

        private ObservableCollection<Test> _tests;

        /// <summary>
        /// Holds the rows whose images change; Tests is refilled from it so the bound list shows
        /// each update.
        /// </summary>
        private ObservableCollection<Test> _updatedTests;

        private VehicleInspectionSyncController _connectionTests;

    

        private Command _closeCommand;
        public VISyncControlViewModel()
        {
            _testHelper = StartUp.ServiceProvider.GetService<ITestHelper>();
            _communicationHelper = StartUp.ServiceProvider.GetService<ICommunicationHelper>();
            Tests = new ObservableCollection<Test>();
            _updatedTests = new ObservableCollection<Test>();
         
            _connectionTests = new VehicleInspectionSyncController(_testHelper, _communicationHelper);

        }

        public ObservableCollection<Test> Tests
        {
            get
            {
                return _tests;
            }
            set
            {
                _tests = value;
                OnPropertyChanged("Tests");
            }
        }

        public Command CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new Command(Close));
            }
        }

        public async void Start()
        {
            App.UserDialogs.ShowLoading(AppResources.TxtLoading);

            // Ids start at 1 and follow controller positions, so entry 0 becomes row 1. Result
            // names must carry these ids as strings for UpdateUi to find the row.
            for (int i =0 , j = _connectionTests.Count; i < j; i++)
            {
                var t = _connectionTests[i];
                Tests.Add(new Test() { Id = i+1,Title=t.Text,Image = "icon_wait.png"});
                _updatedTests.Add(new Test() { Id = i+1, Title = t.Text, Image = "icon_wait.png" });
            }

            // The short delay lets the loading dialog and the waiting rows render before the
            // checks run; Unwrap makes this await wait for Execute to finish.
            await Task.Delay(300).ContinueWith(p => Execute()).Unwrap();
        }

        /// <summary>
        /// Any status other than "failed" gives a tick. First throws if no row has the given id;
        /// for example, id "3" needs a row with Id 3.
        /// </summary>
        void UpdateUi(string id, string status)
        {
            var img = "cross.png";
            if (status != "failed")
                img = "tick.png";

            _updatedTests.First(p => p.Id.ToString() == id).Image = img;

            // The visible list is rebuilt from _updatedTests after each result, so it mirrors
            // every row updated so far.
            Tests.Clear();
            
            foreach(var f in _updatedTests)
                Tests.Add(f);
        }



        /// <summary>
        /// Closes by popping the current modal page from the main page's navigation stack.
        /// </summary>
        private async void Close()
        {
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private async Task Execute()
        {
        
            // The handler is attached before the controller starts, so results raised during the
            // run reach it. A new handler is added each time Execute runs.
            _connectionTests.ProcessResult += (sender, args) =>
            {
                Device.BeginInvokeOnMainThread(() =>
               {
                   // The delegate is copied first, so the null check and the call use the same
                   // value.
                   var serviceDelegate = ProcessResult;
                  
                   if(args.Success == false) 
                     UpdateUi(args.Name, "failed");

                   if (args.Success == true)
                       UpdateUi(args.Name, "success");

                   if (serviceDelegate != null)
                       serviceDelegate(this, new ProcessResultArgs(args));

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
            

            // The loading dialog stays up until every check has completed.
            App.UserDialogs.HideLoading();
        }
    }
}
