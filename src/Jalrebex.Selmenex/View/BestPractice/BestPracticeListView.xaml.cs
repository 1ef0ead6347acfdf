/*
 * Shows best practices through a view model built from the page's Navigation. The list reloads on
 * every appearance and, on Android, when a BPSyncControl sends "Update List". A tapped row is
 * passed to the view model for editing, and the hardware back button is swallowed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.ViewModel.BestPractice;
using Jalrebex.Selmenex.View.BestPractice;
using Jalrebex.Selmenex.View.Feedback;

namespace Jalrebex.Selmenex.View.BestPractice
{
    public partial class BestPracticeListView : ContentPage
    {
        BestPracticeListViewModel _viewModel => BindingContext as BestPracticeListViewModel;

        public BestPracticeListView()
        {
            InitializeComponent();
            
            FlowDirection = Device.FlowDirection;
            BindingContext = new BestPracticeListViewModel(Navigation);
            if (Device.RuntimePlatform == "Android")
            {
                // The sender is ignored, so a message from any BPSyncControl instance triggers a
                // reload.
                MessagingCenter.Subscribe<BPSyncControl>(this, "Update List", (sender) =>
                {
                    this.Refresh();
                });
            }
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private void OnItemSelected(object sender, ItemTappedEventArgs itemTappedEventArgs)
        {
            Jalrebex.Selmenex.Domain.Sqlite.BestPractice selectedBestPractice = (Jalrebex.Selmenex.Domain.Sqlite.BestPractice)itemTappedEventArgs.Item;
            _viewModel.EditMyBestPractice(selectedBestPractice);
        }

        protected override async void OnAppearing()
        {
            _viewModel.PopulateList();
        }
        private async void Refresh()
        {
            _viewModel.PopulateList();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the hardware back button never pops
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
