/*
 * Backs a page that lists safety briefs from its own view model and sends a tapped brief to the
 * view model for editing. The list is reloaded each time the page appears. On Android it is also
 * reloaded when a SafetyBriefSyncControl sends "Update List". The hardware back button is
 * swallowed, so this page cannot be left that way.
 */
using Jalrebex.Selmenex.ViewModel.SafetyBrief;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.SafetyBrief
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyBriefListView : ContentPage
    {
        private SafetyBriefListViewModel _viewModel { get { return BindingContext as SafetyBriefListViewModel; } }
        public SafetyBriefListView()
        {
            InitializeComponent();
            FlowDirection = Device.FlowDirection;
            BindingContext = new SafetyBriefListViewModel(Navigation);

            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Subscribe<Jalrebex.Selmenex.View.Feedback.SafetyBriefSyncControl>(this, "Update List", (sender) =>
                {
                    Refresh();
                });
            }
            // Unlike the image list page, this clears the back button title on every platform.
            NavigationPage.SetBackButtonTitle(this, "");
        }
        private void OnItemSelected(object sender, ItemTappedEventArgs itemTappedEventArgs)
        {
            // The cast assumes every list item is a SafetyBrief; any other item type throws
            // InvalidCastException.
            var selectedSafetyBrief = (Domain.Sqlite.SafetyBrief)itemTappedEventArgs.Item;
            _viewModel.EditMySafetyBrief(selectedSafetyBrief);
        }
        protected override async void OnAppearing()
        {
            // The task is discarded rather than awaited, so OnAppearing returns before loading
            // finishes.
            _ = _viewModel.PopulateList();
        }
        private async void Refresh()
        {
            _ = _viewModel.PopulateList();
        }
        /// <summary>
        /// Returning true marks the back press as handled, so the page stays on the navigation
        /// stack.
        /// </summary>
        protected override Boolean OnBackButtonPressed()
        {
            // Do nothing in the current view.
            return true;
        }
    }
}
