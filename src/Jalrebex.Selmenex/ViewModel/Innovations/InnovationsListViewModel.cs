/*
 * Lists the user's innovation ideas and offers commands to add, delete and submit them. The list
 * comes from an IInnovationController resolved from StartUp.ServiceProvider, and every reload also
 * refreshes a count message and whether submitting is allowed. Editing and adding push an
 * InnovationDetail page; submitting asks for confirmation, then shows INSyncControl modally.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.View.Innovations;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.Innovations
{
    public class InnovationsListViewModel : BaseViewModel
    {
        private List<Innovation> _innovations;
        private string _innovationSyncMessage;
        private Command _deleteInnovationCommand;
        private Command _addInnovationCommand;
        private Command _syncInnovationsCommand;
        private INavigation _navigation;
        private IInnovationController _iController;

        public InnovationsListViewModel(INavigation nav)
        {
            Title = AppResources.TxtInnovationIdea;
            _iController = StartUp.ServiceProvider.GetService<IInnovationController>();
            _innovations = new List<Innovation>();
            _navigation = nav;
        }

        public List<Innovation> MyInnovations
        {
            get => _innovations;
            set
            {
                _innovations = value;
                OnPropertyChanged(nameof(MyInnovations));
                // Re-evaluates the submit command's rule, so submit turns on or off as the list
                // becomes non-empty or empty.
                SyncInnovations.ChangeCanExecute();
            }
        }

        public string InnovationSyncMessage
        {
            get => _innovationSyncMessage;
            set
            {
                _innovationSyncMessage = value;
                OnPropertyChanged(nameof(InnovationSyncMessage));
            }
        }

        /// <summary>
        /// Each command is built on first use and reused after that.
        /// </summary>
        public Command DeleteInnovation => _deleteInnovationCommand ?? (_deleteInnovationCommand = new Command<Innovation>(OnDelete));
        public Command AddInnovation => _addInnovationCommand ?? (_addInnovationCommand = new Command(CreateNewInnovation));
        public Command SyncInnovations => _syncInnovationsCommand ?? (_syncInnovationsCommand = new Command(SyncMyInnovations, () => MyInnovations.Count > 0));

        public async Task PopulateInnovationList()
        {
            var items = await _iController.GetAll();
            // A null result keeps the previous list, which starts empty. For example, 3 items give
            // the message with 3 between the two resource texts.
            if (items != null)
            {
                MyInnovations = items;
            }
            InnovationSyncMessage = $"{AppResources.TxtYouHave} {MyInnovations.Count} {AppResources.TxtInnovationIdea}";
        }

        public async void EditMyInnovation(Innovation item)
        {
            var page = new InnovationDetail();
            (page.BindingContext as InnovationDetailViewModel).Innovation = item;
            await _navigation.PushAsync(page);
        }

        private async void OnDelete(Innovation item)
        {
            await _iController.Delete(item);
            // Reloading after the delete updates the count message and the submit command's state.
            await PopulateInnovationList();
        }

        private async void CreateNewInnovation()
        {
            await _navigation.PushAsync(new InnovationDetail());
        }

        private async void SyncMyInnovations()
        {
            if (await App.UserDialogs.ConfirmAsync(AppResources.TxtReadyToSubmit, AppResources.TxtConfirmation, AppResources.TxtYes, AppResources.TxtNo))
            {
                await _navigation.PushModalAsync(new NavigationPage(new INSyncControl()));
            }
        }
    }
}
