/*
 * Lists the stored starter briefs and drives the list page's actions: loading, a count summary
 * with the submit button state, editing, deleting, adding and submitting. PopulateList fetches all
 * items and then recalculates the button and the summary, and a deletion reloads the list in the
 * same way.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.View.StarterBrief;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.StarterBrief
{
    public class StarterBriefListViewModel : BaseViewModel
    {
        private bool _isEnabled;
        private List<Domain.Sqlite.StarterBrief> _starterBriefs;
        private string _totalSbItems;

        private Command _submitStarterBriefCommand;
        private Command _deleteStarterBriefCommand;
        private Command _addStarterBriefCommand;
        private INavigation _navigation;
        private IStarterBriefController _sbController;

        public StarterBriefListViewModel(INavigation nav)
        {
            Title = "Starter Brief";
            _sbController = StartUp.ServiceProvider.GetService<IStarterBriefController>();
            _starterBriefs =  new List<Domain.Sqlite.StarterBrief>();
            IsInitialized = false;
            _navigation = nav;
        }

        public bool SubmitBtnIsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(SubmitBtnIsEnabled));
            }
        }

        public List<Domain.Sqlite.StarterBrief> StarterBriefs
        {
            get => _starterBriefs;
            set
            {
                _starterBriefs = value;
                OnPropertyChanged(nameof(StarterBriefs));
            }
        }

        public string TotalSbItems
        {
            get => _totalSbItems;
            set
            {
                _totalSbItems = value;
                OnPropertyChanged(nameof(TotalSbItems));
            }
        }

        public async void PopulateList()
        {
            var items = await _sbController.GetAll();
            // A null result keeps the current list, which the constructor starts as empty.
            if (items != null)
            {
                StarterBriefs = items;
            }
            // Runs even when nothing was fetched, so the button and the summary match the list
            // being shown.
            SubmitBtnEnabled();
        }

        public void SubmitBtnEnabled()
        {
            var total = StarterBriefs.Count;
            // The button is enabled only when at least one item exists; with 3 items the summary
            // reads the TxtYouHave text, then 3, then the TxtStarterBriefSubmission text.
            SubmitBtnIsEnabled = total > 0 ? true : false;
            TotalSbItems = $"{AppResources.TxtYouHave} {total} {AppResources.TxtStarterBriefSubmission}";
        }

        public async void EditMyStarterBrief(Domain.Sqlite.StarterBrief item)
        {
            // The detail page must already have a StarterBriefDetailViewModel as its
            // BindingContext, and the item is handed to it before the page is pushed.
            var page = new StarterBriefDetail();
            (page.BindingContext as StarterBriefDetailViewModel).StarterBrief = item;
            await _navigation.PushAsync(page);
        }

        /// <summary>
        /// Delete and submit are typed commands, so the bound command parameter arrives as the
        /// starter brief item.
        /// </summary>
        public Command DeleteStarterBrief => _deleteStarterBriefCommand ?? (_deleteStarterBriefCommand = new Command<Domain.Sqlite.StarterBrief>(OnDelete));
        public Command SubmitStarterBrief => _submitStarterBriefCommand ?? (_submitStarterBriefCommand = new Command<Domain.Sqlite.StarterBrief>(BtnSubmit_OnClicked));
        public Command AddStarterBrief => _addStarterBriefCommand ?? (_addStarterBriefCommand = new Command(CreateNewStarterBrief));

        private async Task<bool> SubmitMessage()
        {
            string message = AppResources.TxtReadyToSubmit;
            return await App.UserDialogs.ConfirmAsync(message, AppResources.TxtConfirmation, AppResources.TxtYes, AppResources.TxtNo);
        }

        private async void OnDelete(Domain.Sqlite.StarterBrief item)
        {
            // Delete StarterBrief
            if (item != null)
            {
                // A null item is ignored; after a deletion the list is reloaded, which also
                // recomputes the submit button.
                await _sbController.Delete(item);
                PopulateList();
            }
        }

        private async void BtnSubmit_OnClicked(Domain.Sqlite.StarterBrief item)
        {
            // Nothing happens unless the user confirms; on Yes the click is tracked and the sync
            // control opens modally inside its own NavigationPage.
            bool answer = await SubmitMessage();
            if (answer)
            {
                AppCentreAnalytics.Events.Track(EventNameHelper.StarterBriefSyncClicked);
                await _navigation.PushModalAsync(new NavigationPage(new StarterBriefSyncControl()));
            }
        }

        private async void CreateNewStarterBrief()
        {
            // No item is passed, so the detail page opens with whatever its own view model starts
            // with.
            var page = new StarterBriefDetail();
            await _navigation.PushAsync(page);
        }
    }
}
