/*
 * Backs the list of the user's vehicle inspections. It loads them through the inspection
 * controller and shows how many carry status "c". Inspections can be added, edited and deleted
 * from here. Submission is offered only once every inspection carries status "c". Setting
 * MyVehicleInspections refreshes whether the sync command can run, so reloading the list also
 * updates the sync button.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Dto;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.View.VehicleInspections;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.VehicleInspections
{
    public class VehicleInspectionListViewModel : BaseValidationViewModel
    {
        private INavigation _navigation;
        private List<VehicleInspection> _myVehicleInspectionModels;
        private string _vehicleInspectionSyncMessage;

        private Command _deleteVehicleInspectionCommand;
        private Command _addVehicleInspectionCommand;
        private Command _syncVehicleInspectionsCommand;
        private IVehicleInspectionController _viController;

        public VehicleInspectionListViewModel(INavigation nav)
        {
            _navigation = nav;
            MyVehicleInspections = new List<VehicleInspection>();
            _viController = StartUp.ServiceProvider.GetService<IVehicleInspectionController>();
        }

        /// <summary>
        /// Each assignment re-evaluates CanSync, so loading or deleting updates the sync button.
        /// </summary>
        public List<VehicleInspection> MyVehicleInspections
        {
            get { return _myVehicleInspectionModels; }
            set
            {
                _myVehicleInspectionModels = value;
                OnPropertyChanged("MyVehicleInspections");
                SyncVehicleInspections.ChangeCanExecute();
            }
        }

        public string VehicleInspectionSyncMessage
        {
            get { return _vehicleInspectionSyncMessage; }
            set
            {
                _vehicleInspectionSyncMessage = value;
                OnPropertyChanged(nameof(VehicleInspectionSyncMessage));
            }
        }

        public Command SyncVehicleInspections { get { return _syncVehicleInspectionsCommand ?? (_syncVehicleInspectionsCommand = new Command(SyncMyVehicleInspections, CanSync)); } }

        public Command AddVehicleInspection { get { return _addVehicleInspectionCommand ?? (_addVehicleInspectionCommand = new Command(CreateNewVehicleInspection)); } }

        public Command DeleteVehicleInspection { get { return _deleteVehicleInspectionCommand ?? (_deleteVehicleInspectionCommand = new Command<VehicleInspection>(DeleteMyVehicleInspection)); } }

        /// <summary>
        /// A null result from the controller keeps the previous list, but the sync message is
        /// rebuilt either way.
        /// </summary>
        public async Task PopulateVehicleInspectionList()
        {
            var vehicleInspections = await _viController.GetAll();
            if (vehicleInspections != null)
            {
                MyVehicleInspections = vehicleInspections;
            }
            PopulateSyncMessage();
        }

        /// <summary>
        /// Inspections with status "c" are locked and only produce a message. Otherwise the record
        /// is set on the detail page's view model before the push, so it loads that inspection
        /// instead of starting a new one.
        /// </summary>
        public async void EditMyVehicleInspection(VehicleInspection item)
        {
            if (item.Status != "c")
            {
                var detailPage = new VehicleInspectionDetail();
                (detailPage.BindingContext as VehicleInspectionDetailViewModel).VehicleInspection = item;
                await _navigation.PushAsync(detailPage);
            }
            else
            {
                var message = AppResources.TxtInspectionCanNotBeChanged + System.Environment.NewLine + System.Environment.NewLine + AppResources.TxtPleaseSubmitVehicleInspections;
                await App.UserDialogs.AlertAsync(message);
            }
        }

        /// <summary>
        /// True only when the list is non-empty and every item has status "c": 3 of 3 enables sync,
        /// while 2 of 3, or an empty list, disables it.
        /// </summary>
        private bool CanSync()
        {
            var submittedVehicleInspections = MyVehicleInspections.Where(p => p.Status == "c");
            return submittedVehicleInspections.Any() && submittedVehicleInspections.Count() == MyVehicleInspections.Count();
        }

        private void PopulateSyncMessage()
        {
            var submittedVehicleInspections = MyVehicleInspections.Where(p => p.Status == "c");
            // Builds text such as "<you have> 2 <out of> 3 <to submit>" from resource strings and
            // the two counts.
            VehicleInspectionSyncMessage = string.Format("{0} {1} {2} {3} {4}", AppResources.TxtYouHave, submittedVehicleInspections.Count(), AppResources.TxtOutOf, MyVehicleInspections.Count(), AppResources.TxtVehicleInspectionsToSubmit);
        }

        /// <summary>
        /// Runs only after the user confirms. The sync screen opens modally inside its own
        /// navigation page.
        /// </summary>
        private async void SyncMyVehicleInspections()
        {
            var question = AppResources.TxtReadyToSubmit;
            var answer = await App.UserDialogs.ConfirmAsync(question, AppResources.TxtConfirmation, AppResources.TxtYes, AppResources.TxtNo);
            if (answer)
            {
                AppCentreAnalytics.Events.Track(Core.Constants.EventNameHelper.VehicleInspectionSyncClicked);
                await _navigation.PushModalAsync(new NavigationPage(new VISyncControl()));
            }
        }

        /// <summary>
        /// Pushes a detail page without setting an inspection, which makes its view model start a
        /// new entry.
        /// </summary>
        private void CreateNewVehicleInspection()
        {
            var detailPage = new VehicleInspectionDetail { };
            _navigation.PushAsync(detailPage);
        }

        /// <summary>
        /// Reloads after deleting so the list, the sync message and the sync button all reflect the
        /// removal.
        /// </summary>
        private async void DeleteMyVehicleInspection(VehicleInspection item)
        {
            await _viController.Delete(item);
            await PopulateVehicleInspectionList();
        }
    }
}
