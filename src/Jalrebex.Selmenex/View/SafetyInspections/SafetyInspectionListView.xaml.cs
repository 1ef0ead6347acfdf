/*
 * Code-behind for the safety inspection list. It reloads the list on every appearance and, on
 * Android, when an SISyncControl sends "Update List". A tapped inspection is passed to the view
 * model for editing, and the hardware back button is swallowed.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.ViewModel.SafetyInspections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.SafetyInspections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyInspectionListView : ContentPage
    {
        SafetyInspectionsListViewModel _viewModel => BindingContext as SafetyInspectionsListViewModel;

        public SafetyInspectionListView()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new SafetyInspectionsListViewModel(Navigation);
            if (Device.RuntimePlatform == Device.Android)
            {
                // Only Android subscribes; on other platforms the list is refreshed only by
                // OnAppearing.
                MessagingCenter.Subscribe<SISyncControl>(this, "Update List", sender =>
                {
                    Refresh();
                });
            }
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is cast to SafetyInspection, so the list must hold only that type.
            _viewModel.EditMySafetyInspection((SafetyInspection)e.Item);
        }

        protected override async void OnAppearing()
        {
            await _viewModel.PopulateSafetyInspectionList();
        }

        private async void Refresh()
        {
            await _viewModel.PopulateSafetyInspectionList();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button never
            // pops this page.
            return true;
        }
    }
}
