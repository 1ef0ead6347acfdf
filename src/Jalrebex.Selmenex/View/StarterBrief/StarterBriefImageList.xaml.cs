/*
 * Code-behind for a list of starter brief feature images. It reloads the list on every appearance
 * and, on Android, when a FeatureImageDrawingPage sends "Update List". A tapped image goes to the
 * view model for editing.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.ViewModel.StarterBrief;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.StarterBrief
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StarterBriefImageList : ContentPage
    {
        StarterBriefImageListViewModel _viewModel => BindingContext as StarterBriefImageListViewModel;

        public StarterBriefImageList()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new StarterBriefImageListViewModel(Navigation);
            if (Device.RuntimePlatform == Device.Android)
            {
                // Only Android listens for the message; on other platforms the list reloads only
                // when the page appears again.
                MessagingCenter.Subscribe<FeatureImageDrawingPage>(this, "Update List", sender =>
                {
                    Refresh();
                });
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                NavigationPage.SetBackButtonTitle(this, "");
            }
        }

        protected override async void OnAppearing()
        {
            await _viewModel.PopulateFeatureImageList();
        }

        private async void Refresh()
        {
            await _viewModel.PopulateFeatureImageList();
        }

        private void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is cast to FeatureImage, so the list must hold FeatureImage objects.
            _viewModel.EditFeatureImage((FeatureImage)e.Item);
        }
    }
}
