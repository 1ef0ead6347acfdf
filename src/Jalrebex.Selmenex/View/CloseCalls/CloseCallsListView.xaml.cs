/*
 * Shows close calls through a view model created with the page's Navigation. The list reloads on
 * each appearance and, on Android, when a SyncControl sends "Update List". Tapping a row passes
 * the CloseCall to the view model for editing, and the hardware back button is consumed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.ViewModel.CloseCalls;
using Jalrebex.Selmenex.View.BestPractice;
using Jalrebex.Selmenex.View.Feedback;
using Device = Xamarin.Forms.Device;

namespace Jalrebex.Selmenex.View.CloseCalls
{
    public partial class CloseCallsListView : ContentPage
    {
        CloseCallsListViewModel _viewModel => BindingContext as CloseCallsListViewModel;

        public CloseCallsListView()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new CloseCallsListViewModel(Navigation);
            // Update List from SyncStatus page
            if (Device.RuntimePlatform == "Android")
            {
                MessagingCenter.Subscribe<SyncControl>(this, "Update List", (sender) =>
                {
                    this.Refresh();
                });
            }
            NavigationPage.SetBackButtonTitle(this, "");
        }
                
        private void OnItemSelected(object sender, ItemTappedEventArgs itemTappedEventArgs)
        {
            // Items in the bound list must be CloseCall instances, because the cast throws for
            // anything else.
            CloseCall selectedCloseCall = (CloseCall)itemTappedEventArgs.Item;
            _viewModel.EditMyCloseCall(selectedCloseCall);
        }

        protected override async void OnAppearing()
        {
			await _viewModel.PopulateCloseCallList();
        }
        private async void Refresh()
        {
            await _viewModel.PopulateCloseCallList();
        }

        /// <summary>
        /// Returning true reports the back press as handled, so it never pops this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
