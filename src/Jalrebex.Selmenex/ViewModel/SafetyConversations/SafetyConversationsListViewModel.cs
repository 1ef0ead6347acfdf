/*
 * Backs a list screen of safety conversations. It loads every record through a controller taken
 * from the app's service provider, shows them as a list and builds a count message from that list.
 * Deleting goes through the controller and then reloads the list. Editing and adding push a detail
 * page onto the navigation passed to the constructor. Submitting asks the user to confirm and then
 * opens a sync page modally. The submit command is enabled only while the list is non-empty, and
 * it is checked again each time the list is replaced.
 */
using Acr.UserDialogs;
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.View.SafetyConversations;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Core.Controllers;
using System.Collections.ObjectModel;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Resx;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.ViewModel.SafetyConversations
{
    /// <summary>
    /// Lists the locally saved conversations, with edit, delete, add and a submit action that is
    /// enabled only while any exist.
    /// </summary>
    public class SafetyConversationsListViewModel : BaseViewModel
    {
        #region Instance Variables
        /// <summary>
        /// The list is replaced as a whole rather than changed in place, because only the property
        /// setter raises change notifications and refreshes the submit command.
        /// </summary>
        List<SafetyConversation> _mySafetyConversations;
        SafetyConversation _safetyConversation;
        String _safetyConversationSyncMessage;
        private Command _submitSafetyConversationCommand;
        private Command _deleteSafetyConversationCommand;
        private Command _addSafetyConversationCommand;

        INavigation _navigation;
        #endregion

        ISafetyConversationController _scController;

        /// <summary>
        /// The controller is read from the static StartUp.ServiceProvider, so that provider must be
        /// built before this view model is created. The list starts empty until PopulateList runs.
        /// </summary>
        public SafetyConversationsListViewModel(INavigation nav)
        {
            _navigation = nav;

            //Create the Collection
            MySafetyConversations = new List<SafetyConversation>();
            _scController = StartUp.ServiceProvider.GetService<ISafetyConversationController>();
        }

        #region Public Properties
        public List<SafetyConversation> MySafetyConversations
        {
            get { return _mySafetyConversations; }
            set
            {
                // The field is assigned before ChangeCanExecute because CanSync reads it. The
                // constructor's first assignment also creates the submit command here.
                _mySafetyConversations = value;
                OnPropertyChanged(nameof(MySafetyConversations));
                SubmitSafetyConversationCommand.ChangeCanExecute();
            }
        }

        public SafetyConversation SafetyConversation
        {
            get { return _safetyConversation; }
            set { _safetyConversation = value;
                OnPropertyChanged(nameof(SafetyConversation));
            }
        }

        public string SafetyConversationSyncMessage
        {
            get { return _safetyConversationSyncMessage; }
            set
            {
                _safetyConversationSyncMessage = value;
                OnPropertyChanged(nameof(SafetyConversationSyncMessage));
            }
        }
        #endregion

        #region Command Definitions
        public Command DeleteSafetyConversationCommand
        {
            get
            {
                // The command is typed on SafetyConversation, so the bound parameter should be the
                // row's item. It is created on first access and then reused.
                return _deleteSafetyConversationCommand ?? (_deleteSafetyConversationCommand = new Command<SafetyConversation>(DeleteSafetyConversation));
            }
        }

        public Command SubmitSafetyConversationCommand
        {
            get
            {
                // The binding asks CanSync whenever ChangeCanExecute fires, which happens on every
                // replacement of the list.
                return _submitSafetyConversationCommand ?? (_submitSafetyConversationCommand = new Command(Submit, CanSync));
            }
        }

        public Command AddSafetyConversationCommand
        {
            get
            {
                return _addSafetyConversationCommand ?? (_addSafetyConversationCommand = new Command(CreateNewSafetyConversation));
            }
        }
        #endregion

        /// <summary>
        /// Because this method is async void, callers cannot await it: the list and the message
        /// change only after GetAll completes, and exceptions are not passed back to the caller.
        /// </summary>
        public async void PopulateList()
        {
            List<SafetyConversation> mySafetyConversations = await _scController.GetAll();
            // A null result keeps the previous list, but the count message is still rebuilt from
            // it.
            if (mySafetyConversations != null)
            {
                MySafetyConversations = mySafetyConversations;
            }

            this.PopulateSyncMessage();
        }

        /// <summary>
        /// The item is handed to the detail page's view model, which is taken from its
        /// BindingContext. This needs that context to be a SafetyConversationDetailViewModel, or
        /// the cast gives null.
        /// </summary>
        public async void EditMySafetyConversation(SafetyConversation item)
        { 
            var cc = new View.SafetyConversations.SafetyConversationDetail();
            (cc.BindingContext as SafetyConversationDetailViewModel).SafetyConversation = item;
            await _navigation.PushAsync(cc);
        }

        /// <summary>
        /// PopulateList is async void, so this method finishes before the reload does.
        /// </summary>
        private async void DeleteSafetyConversation(SafetyConversation safetyConversation)
        {
            await _scController.Delete(safetyConversation);
            // The list is reloaded from the store after deleting, so the count and the submit
            // state follow.
            PopulateList();
        }

        /// <summary>
        /// For example, with 3 stored conversations the message is TxtYouHave, then 3, then
        /// TxtConversationsToSubmit, joined by single spaces.
        /// </summary>
        private void PopulateSyncMessage()
        {
            // The count covers every stored conversation, not only changed ones.
            SafetyConversationSyncMessage = String.Format("{0} {1} {2}", AppResources.TxtYouHave, MySafetyConversations.Count, AppResources.TxtConversationsToSubmit);
        }

        /// <summary>
        /// The result is true only when the user picks the Yes button.
        /// </summary>
        private async Task<bool> SubmitMessage()
        {
            var msg = AppResources.TxtReadyToSubmit;
            return await App.UserDialogs.ConfirmAsync(msg, AppResources.TxtConfirmation, AppResources.TxtYes, AppResources.TxtNo);
        }

        private async void Submit()
        {
            // Tracking and the sync screen happen only after the user confirms.
            if (await this.SubmitMessage())
            {
                Events.Track(EventNameHelper.SafetyConversationSyncClicked);
                // The sync page is wrapped in its own NavigationPage, so when it is shown modally
                // it has a separate navigation stack and bar.
                await _navigation.PushModalAsync(new NavigationPage(new SCSyncControl()));
            }
        }

        /// <summary>
        /// An empty list gives false, which disables submit. One stored conversation or more gives
        /// true.
        /// </summary>
        private bool CanSync()
        {
            return (MySafetyConversations.Count > 0);
        }

        /// <summary>
        /// The new page gets no conversation assigned. This list is not reloaded here, so its count
        /// changes only when PopulateList runs again.
        /// </summary>
        private async void CreateNewSafetyConversation()
        {
            var cc = new View.SafetyConversations.SafetyConversationDetail();
            await _navigation.PushAsync(cc);
        }
    }
}
