/*
 * Code-behind for the starter brief list. It reloads the list on every appearance and, on Android,
 * when a StarterBriefSyncControl sends "Update List". A tapped brief is passed to the view model
 * for editing, and the hardware back button is swallowed.
 */
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.ViewModel.StarterBrief;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.StarterBrief
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StarterBriefListView : ContentPage
    {
        StarterBriefListViewModel _viewModel => BindingContext as StarterBriefListViewModel;

        public StarterBriefListView()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new StarterBriefListViewModel(Navigation);
            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Subscribe<StarterBriefSyncControl>(this, "Update List", sender =>
                {
                    _viewModel.PopulateList();
                });
            }
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            // The type is named in full because inside this namespace the name StarterBrief
            // resolves to the namespace, not the type.
            _viewModel.EditMyStarterBrief((Domain.Sqlite.StarterBrief)e.Item);
        }

        protected override void OnAppearing()
        {
            _viewModel.PopulateList();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does not
            // leave this page.
            return true;
        }
    }
}
