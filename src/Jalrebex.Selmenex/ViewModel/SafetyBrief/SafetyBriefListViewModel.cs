/*
 * Lists the stored safety briefs and offers add, edit, delete and submit. Briefs come from an
 * ISafetyBriefController resolved from StartUp.ServiceProvider, and every reload recomputes
 * whether submit is enabled and the count text. Editing and adding push a SafetyBriefDetail page;
 * submitting asks for confirmation, then shows SafetyBriefSyncControl modally.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.View.SafetyBrief;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.SafetyBrief
{
    public class SafetyBriefListViewModel : BaseViewModel
    {
        private bool _isEnabled;
        private List<Domain.Sqlite.SafetyBrief> _safetyBriefs;
        private string _totalSbItems;

        private Command _submitSafetyBriefCommand;
        private Command _deleteSafetyBriefCommand;
        private Command _addSafetyBriefCommand;
        private INavigation _navigation;
        private ISafetyBriefController _sbController;

        public SafetyBriefListViewModel(INavigation nav)
        {
            Title = AppResources.TxtSafetyBriefs;
            _sbController = StartUp.ServiceProvider.GetService<ISafetyBriefController>();
            _safetyBriefs = new List<Domain.Sqlite.SafetyBrief>();
            IsInitialized = false;
            _navigation = nav;
        }

        /// <summary>
        /// Exposed for binding; the SubmitSafetyBrief command itself carries no can-execute rule.
        /// </summary>
        public bool SubmitBtnIsEnabled
        {
            get => _isEnabled;
            // Raises PropertyChanged on every set, even when the value is unchanged, unlike
            // SetProperty.
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(SubmitBtnIsEnabled));
            }
        }

        public List<Domain.Sqlite.SafetyBrief> SafetyBriefs
        {
            get => _safetyBriefs;
            set
            {
                _safetyBriefs = value;
                OnPropertyChanged(nameof(SafetyBriefs));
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

        public async Task PopulateList()
        {
            var items = await _sbController.GetAll();
            if (items != null)
            {
                SafetyBriefs = items;
            }
            // Called even when the load returned null, so the button state and count always match
            // the list now held.
            SubmitBtnEnabled();
        }

        public void SubmitBtnEnabled()
        {
            // For example, 0 briefs disable submit and give the count text with 0; 2 briefs enable
            // it with 2.
            var total = SafetyBriefs.Count;
            SubmitBtnIsEnabled = total > 0;
            TotalSbItems = $"{AppResources.TxtYouHave} {total} {AppResources.TxtSafetyBriefs}";
        }

        public async void EditMySafetyBrief(Domain.Sqlite.SafetyBrief item)
        {
            var page = new SafetyBriefDetail();
            (page.BindingContext as SafetyBriefDetailViewModel).SafetyBrief = item;
            await _navigation.PushAsync(page);
        }

        /// <summary>
        /// Commands are built on first use and reused; DeleteSafetyBrief expects the brief as its
        /// parameter.
        /// </summary>
        public Command DeleteSafetyBrief => _deleteSafetyBriefCommand ?? (_deleteSafetyBriefCommand = new Command<Domain.Sqlite.SafetyBrief>(OnDelete));
        public Command SubmitSafetyBrief => _submitSafetyBriefCommand ?? (_submitSafetyBriefCommand = new Command(OnSubmit));
        public Command AddSafetyBrief => _addSafetyBriefCommand ?? (_addSafetyBriefCommand = new Command(async () => await _navigation.PushAsync(new SafetyBriefDetail())));

        private async void OnDelete(Domain.Sqlite.SafetyBrief item)
        {
            // A null parameter does nothing; after a delete, the list and submit state are
            // reloaded.
            if (item != null)
            {
                await _sbController.Delete(item);
                await PopulateList();
            }
        }

        private async void OnSubmit()
        {
            if (await App.UserDialogs.ConfirmAsync(AppResources.TxtReadyToSubmit, AppResources.TxtConfirmation, AppResources.TxtYes, AppResources.TxtNo))
            {
                await _navigation.PushModalAsync(new NavigationPage(new SafetyBriefSyncControl()));
            }
        }
    }
}
