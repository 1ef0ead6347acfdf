/*
 * Lists all stored best practices and drives the submit flow. PopulateList loads them from the
 * controller, then SubmitBtnEnabled derives the submit button state and the count text from the
 * loaded list. Commands delete an item and reload, confirm and open the sync page, or open the
 * detail page for a new item, while EditMyBestPractice opens that page on an existing one.
 */
using Acr.UserDialogs;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.Feedback;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.BestPractice
{
    public class BestPracticeListViewModel : BaseViewModel
    {
        private bool _isEnabled;
        private List<Domain.Sqlite.BestPractice> _bestPractices;
        private string _totalBPItems;
        private Command _submitBestPracticeCommand;
        private Command _deleteBestPracticeCommand;
        private Command _addBestPracticeCommand;

        private INavigation _navigation;
        private readonly IBestPracticeController _bpController;

        public BestPracticeListViewModel(INavigation nav)
        {
            Title = "Best Practices";
            _bpController = StartUp.ServiceProvider.GetService<IBestPracticeController>();
            // Starts as an empty list so SubmitBtnEnabled can count before the first load.
            _bestPractices = new List<Domain.Sqlite.BestPractice>();
            IsInitialized = false;
            _navigation = nav;

        }

        public bool SubmitBtnIsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("SubmitBtnIsEnabled");
            }
        }

        public List<Domain.Sqlite.BestPractice> BestPractices
        {
            get { return _bestPractices; }
            set
            {
                _bestPractices = value;
                OnPropertyChanged("BestPractices");
            }
        }

        public string TotalBPItems
        {
            get { return _totalBPItems; }
            set
            {
                _totalBPItems = value;
                OnPropertyChanged("TotalBPItems");
            }
        }

        public async void PopulateList()
        {
            var items = await _bpController.GetAll();
            // A null result keeps the previous list, but the button state and text are recomputed
            // either way.
            if (items != null)
            {
                this.BestPractices = items;
            }
            SubmitBtnEnabled();
        }

        public void SubmitBtnEnabled()
        {
            // Any item at all enables submitting. For example, 3 items give true and the
            // TxtYouHave text, then 3, then the TxtBestPracticesToSubmit text; 0 items give false
            // with a count of 0.
            var count = BestPractices.Count;
            if (count > 0)
            {
                SubmitBtnIsEnabled = true;
            }
            else
            {
                SubmitBtnIsEnabled = false;
            }
            TotalBPItems = $"{AppResources.TxtYouHave} {count} {AppResources.TxtBestPracticesToSubmit}";
        }

        /// <summary>
        /// This is used to Edit from the list of Best Practices
        /// An Existing BP is passed in from the BP List
        /// </summary>
        /// <param name="item"></param>
        public async void EditMyBestPractice(Domain.Sqlite.BestPractice item)
        {
            var newPage = new View.BestPractice.BestPracticeDetail();
            (newPage.BindingContext as BestPracticeDetailViewModel).BestPractice = item;
            await _navigation.PushAsync(newPage);
        }

        private async Task<bool> SubmitMessage()
        {
            var msg = AppResources.TxtReadyToSubmit;

            // Resolves true only when the user picks the Yes button.
            var confResult = await App.UserDialogs.ConfirmAsync(msg, AppResources.TxtConfirmation, AppResources.TxtYes, AppResources.TxtNo);
            return confResult;
        }

        #region commands

        public Command DeleteBestPractice
        {
            get { return _deleteBestPracticeCommand ?? (_deleteBestPracticeCommand = new Command<Domain.Sqlite.BestPractice>(OnDelete)); }
        }

        public Command SubmitBestPractice
        {
            get { return _submitBestPracticeCommand ?? (_submitBestPracticeCommand = new Command<Domain.Sqlite.BestPractice>(BtnSubmit_OnClicked)); }
        }

        public Command AddBestPractice
        {
            get { return _addBestPracticeCommand ?? (_addBestPracticeCommand = new Command(CreateNewBestPractice)); }
        }

        private async void OnDelete(Domain.Sqlite.BestPractice item)
        {
            // A null command parameter is ignored. After the delete the list is reloaded without
            // awaiting, so the button state follows the remaining count.
            if (item != null)
            {
                await _bpController.Delete(item);
                PopulateList();
            }
        }

        private async void BtnSubmit_OnClicked(Domain.Sqlite.BestPractice item)
        {
            // Nothing is tracked or opened unless the user confirms, and the sync page is shown
            // modally inside its own NavigationPage.
            var hasConfirmed = await SubmitMessage();

            if (hasConfirmed)
            {
                Events.Track(EventNameHelper.BestPracticeSyncClicked);
                await _navigation.PushModalAsync(new NavigationPage(new BPSyncControl()));
            }


        }

        private async void CreateNewBestPractice()
        {
            // The detail page's BestPractice is left unset, which is the null case its view model
            // treats as a new item.
            var newPage = new View.BestPractice.BestPracticeDetail();
            await _navigation.PushAsync(newPage);
        }

        #endregion
    }
}
