/*
 * Backs the page that lists locally stored safety inspections and starts their submission.
 * PopulateSafetyInspectionList loads all inspections from the controller, sets MySafetyInspections
 * and rebuilds the sync message. Setting the list also re-evaluates whether the sync command can
 * run. The commands are created lazily: delete removes an inspection and reloads the list, add and
 * edit push the detail page, and sync asks for confirmation before opening the sync screen
 * modally.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.View.SafetyInspections;
using Jalrebex.Selmenex.ViewModel.SafetyInspections;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.SafetyInspections
{
    public class SafetyInspectionsListViewModel : BaseViewModel
    {
        List<SafetyInspection> _safetyInspections;
        string _safetyInspectionSyncMessage;
        Command _submitSafetyInspectionCommand;
        Command _deleteSafetyInspectionCommand;
        Command _addSafetyInspectionCommand;
        INavigation _navigation;
        ISafetyInspectionController _siController;

        /// <summary>
        /// The INavigation passed in is used for every page push, so it must belong to the page
        /// hosting this view model.
        /// </summary>
        public SafetyInspectionsListViewModel(INavigation nav)
        {
            Title = AppResources.TxtSafetyInspections;
            // Starts empty so CanSync and the sync message see a count of 0 before the first load.
            _safetyInspections = new List<SafetyInspection>();
            _navigation = nav;
            _siController = StartUp.ServiceProvider.GetService<ISafetyInspectionController>();
        }

        public List<SafetyInspection> MySafetyInspections
        {
            get
            {
                return _safetyInspections;
            }
            set
            {
                // No equality check: each assignment raises the change notice and tells the sync
                // command to re-run CanSync, so the sync button follows the list's count.
                _safetyInspections = value;
                OnPropertyChanged(nameof(MySafetyInspections));
                SyncSafetyInspections.ChangeCanExecute();
            }
        }

        public string SafetyInspectionSyncMessage
        {
            get { return _safetyInspectionSyncMessage; }
            set
            {
                _safetyInspectionSyncMessage = value;
                OnPropertyChanged(nameof(SafetyInspectionSyncMessage));
            }
        }

        public Command DeleteSafetyInspection
        {
            get
            {
                // Created once on first access; the command takes the SafetyInspection bound to
                // the tapped item as its parameter.
                return _deleteSafetyInspectionCommand ??
                       (_deleteSafetyInspectionCommand = new Command<SafetyInspection>(DeleteMySafetyInspection));
            }
        }

        public Command AddSafetyInspection
        {
            get
            {
                return _addSafetyInspectionCommand ??
                       (_addSafetyInspectionCommand = new Command(CreateNewSafetyInspection));
            }
        }

        public Command SyncSafetyInspections
        {
            get
            {
                return _submitSafetyInspectionCommand ??
                       (_submitSafetyInspectionCommand = new Command(SyncMySafetyInspections, CanSync));
            }
        }

        public async Task PopulateSafetyInspectionList()
        {
            var sis = await _siController.GetAll();
            // A null result keeps the current list, but the sync message is still rebuilt from
            // whatever list is held.
            if (sis != null)
                MySafetyInspections = sis;
            PopulateSyncMessage();
        }

        public async void EditMySafetyInspection(SafetyInspection item)
        {
            var sid = new SafetyInspectionDetail();
            (sid.BindingContext as SafetyInspectionDetailViewModel).SafetyInspection = item;
            await _navigation.PushAsync(sid);
        }

        private async void DeleteMySafetyInspection(SafetyInspection item)
        {
            await _siController.Delete(item);
            // The list is reloaded from the controller after the delete, so both the list and the
            // sync count reflect the stored data.
            await PopulateSafetyInspectionList();
        }

        private async void CreateNewSafetyInspection()
        {
            var sid = new SafetyInspectionDetail();
            await _navigation.PushAsync(sid);
        }

        void PopulateSyncMessage()
        {
            // With 3 inspections this reads TxtYouHave, then "3", then TxtInspectionsToSubmit,
            // joined by spaces.
            SafetyInspectionSyncMessage = $"{AppResources.TxtYouHave} {MySafetyInspections.Count} {AppResources.TxtInspectionsToSubmit}";
        }

        bool CanSync()
        {
            return MySafetyInspections.Count > 0;
        }

        async void SyncMySafetyInspections()
        {
            var message = AppResources.TxtReadyToSubmit;
            // The analytics event is tracked and the sync page opened only when the user confirms;
            // declining does nothing.
            if (await App.UserDialogs.ConfirmAsync(message, AppResources.TxtConfirmation, AppResources.TxtYes, AppResources.TxtNo))
            {
                Events.Track(EventNameHelper.SafetyInspectionSyncClicked);
                // The sync control is wrapped in its own NavigationPage so the modal screen has
                // its own navigation stack.
                await _navigation.PushModalAsync(new NavigationPage(new SISyncControl()));
            }
        }
    }
}
