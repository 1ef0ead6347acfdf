/*
 * Code-behind for the innovations list. The list reloads on each appearance and, on Android,
 * whenever an INSyncControl sends "Update List". A tap passes the item, cast to Innovation, to the
 * view model for editing.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.ViewModel.Innovations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.Innovations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InnovationsListView : ContentPage
    {
        InnovationsListViewModel _viewModel => BindingContext as InnovationsListViewModel;

        public InnovationsListView()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new InnovationsListViewModel(Navigation);
            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Subscribe<INSyncControl>(this, "Update List", sender =>
                {
                    Refresh();
                });
            }
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            _viewModel.EditMyInnovation((Innovation)e.Item);
        }

        protected override async void OnAppearing()
        {
            await _viewModel.PopulateInnovationList();
        }

        /// <summary>
        /// Being async void lets the MessagingCenter callback start the reload without waiting on
        /// it.
        /// </summary>
        private async void Refresh()
        {
            await _viewModel.PopulateInnovationList();
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so this page stays on the stack.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
