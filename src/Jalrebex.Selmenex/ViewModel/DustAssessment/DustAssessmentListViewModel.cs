/*
 * Backs the list of stored dust assessments. It loads them through the dust assessment controller,
 * deletes one and reloads, opens the detail page for a new or an existing record, and, after the
 * user confirms, opens the sync page modally. Whether the submit command is enabled and the text
 * of the sync message both depend on how many assessments AllDustAssessments holds. Replacing the
 * list re-evaluates that command each time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.DustAssessment;
using Jalrebex.Selmenex.View.Feedback;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.DustAssessment
{
    public class DustAssessmentListViewModel : BaseViewModel
    {
        #region fields

        private List<Domain.Sqlite.DustAssessment> _allDustAssessments;
        private readonly IDustAssessmentController _daController;
        private Command _deleteCommand;
        private Command _submitCommand;
        private Command _addDustAssessmentCommand;
        private string _dustAssessmentSyncMessage;
        private INavigation _navigation;

        #endregion

        #region constructor

        /// <summary>
        /// This constructor called so that the initialize referance can be obtained to on delete call back
        /// </summary>
        /// <param name="nav"></param>
        public DustAssessmentListViewModel(INavigation nav)
        {
            _daController = StartUp.ServiceProvider.GetService<IDustAssessmentController>();
            Title = AppResources.TxtDust;
            _navigation = nav;
            // Assigning through the property creates the submit command and raises its
            // CanExecuteChanged; CanSync returns false for this empty list.
            AllDustAssessments = new List<Domain.Sqlite.DustAssessment>();
        }

        #endregion

        #region properties  

        #region view
        public List<Domain.Sqlite.DustAssessment> AllDustAssessments
        {
            get => _allDustAssessments;

            set
            {
                _allDustAssessments = value;
                OnPropertyChanged(nameof(AllDustAssessments));
                // Runs after the field is set, so CanSync reads the new list.
                SubmitDustAssessmentCommand.ChangeCanExecute();
            }
        }

        public string DustAssessmentSyncMessage
        {
            get => _dustAssessmentSyncMessage;

            set
            {
                _dustAssessmentSyncMessage = value;
                OnPropertyChanged(nameof(DustAssessmentSyncMessage));
            }
        }
        #endregion

        #region commands

        public Command DeleteDustAssessmentCommand
        {
            get
            {
                return _deleteCommand
                    ?? (_deleteCommand =
                    new Command<Domain.Sqlite.DustAssessment>(OnDelete));
            }
        }

        public Command SubmitDustAssessmentCommand
        {
            get
            {
                return _submitCommand
                    ?? (_submitCommand =
                    new Command(SyncMyDustAssessments, CanSync));
            }
        }

        public Command AddDustAssessmentCommand
        {
            get
            {
                return _addDustAssessmentCommand
                    ?? (_addDustAssessmentCommand =
                    new Command(CreateNewDustAssessment));
            }
        }
        #endregion

        #endregion

        #region public methods

        /// <summary>
        /// Edits a dust assessment instance
        /// </summary>
        /// <param name="item">Dust Assessment instance</param>
        public async void EditMyDustAssessment(Domain.Sqlite.DustAssessment item)
        {
            // The detail view model is reached through the new page's BindingContext and given the
            // record before the push. A non-null DustAssessment makes its Initialize load the
            // record instead of applying defaults, and saving changes this same object.
            var page = new DustAssessmentDetail();
            (page.BindingContext as DustAssessmentDetailViewModel).DustAssessment = item;
            await _navigation.PushAsync(page);
        }

        /// <summary>
        /// Populates the collections of dust assessment  
        /// </summary>
        /// <returns></returns>
        public async Task PopulateDustAssessmentList()
        {
            var items = await _daController.GetAll();
            // A null result leaves the previous list in place; the sync message is refreshed
            // either way.
            if (items is not null)
            {
                AllDustAssessments = items;
            }
            PopulateSyncMessage();
        }


        #endregion

        #region private methods
        /// <summary>
        /// Sync dust assessments
        /// </summary>
        private async void SyncMyDustAssessments()
        {
            var msg = AppResources.TxtReadyToSubmit;
            // Nothing happens unless the user confirms. The event is tracked, and the sync page is
            // then shown modally inside its own NavigationPage.
            bool answer = await App.UserDialogs.ConfirmAsync(msg, AppResources.TxtConfirmation, AppResources.TxtYes, AppResources.TxtNo);
            if (answer)
            {
                Events.Track(EventNameHelper.DustAssessmentSyncClicked);
                await _navigation.PushModalAsync(new NavigationPage(new DustSyncControl()));
            }
        }

        /// <summary>
        /// Deletes the dust assessment
        /// </summary>
        /// <param name="dustAssessment"></param>
        private async void OnDelete(Domain.Sqlite.DustAssessment dustAssessment)
        {
            await _daController.Delete(dustAssessment);

            // Reloading after the delete refreshes the list, the sync message and the submit
            // command's state.
            await PopulateDustAssessmentList();
        }

        /// <summary>
        /// Can only be used if there is data
        /// </summary>
        /// <returns></returns>
        private bool CanSync()
        {
            // With zero assessments, submitting is disabled.
            return AllDustAssessments.Count > 0;
        }

        /// <summary>
        /// This will set the sync message
        /// </summary>
        private void PopulateSyncMessage()
        {
            // Example: three stored assessments give TxtYouHave, 3 and TxtDustToSubmit, joined
            // with single spaces.
            var msg = $"{AppResources.TxtYouHave} {AllDustAssessments.Count} {AppResources.TxtDustToSubmit}";
            DustAssessmentSyncMessage = msg;
        }

        /// <summary>
        /// This will navigate to the detail page where a new dust assessment can be created
        /// </summary>
        private async void CreateNewDustAssessment()
        {
            // No DustAssessment is assigned, so the detail view model treats this as a new
            // assessment and applies defaults.
            var page = new DustAssessmentDetail();
            await _navigation.PushAsync(page);
        }      

        #endregion
    }
}
