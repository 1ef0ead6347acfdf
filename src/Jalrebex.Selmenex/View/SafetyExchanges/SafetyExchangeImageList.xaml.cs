/*
 * Lists the feature images of a safety exchange. The view model gets the page's Navigation and
 * reloads the list each time the page appears. A tapped item is passed to EditFeatureImage. On
 * Android, an "Update List" message from FeatureImageDrawingPage also reloads the list.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.ViewModel.SafetyExchanges;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.SafetyExchanges
{
    public partial class SafetyExchangeImageList
    {

        private SafetyExchangeImageListViewModel _viewModel => BindingContext as SafetyExchangeImageListViewModel;
      
        public SafetyExchangeImageList()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new SafetyExchangeImageListViewModel(Navigation);

            if (Device.RuntimePlatform == "Android")
            {
                // The subscription exists only on Android, and this page is the subscriber; on
                // other platforms only OnAppearing reloads the list.
                MessagingCenter.Subscribe<FeatureImageDrawingPage>(this, "Update List", sender =>
                {
                    Refresh();
                });
            }
            if (Device.RuntimePlatform == "iOS")
            {
                NavigationPage.SetBackButtonTitle(this, "");
            }
            
        }

        protected override async void OnAppearing()
        {
           
            await _viewModel.PopulateFeatureImageList();

        }


        private void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            // The cast requires the list's items to be FeatureImage objects.
            var featureImage = (FeatureImage)e.Item;
            _viewModel.EditFeatureImage(featureImage);
        }
        private async void Refresh()
        {
            await _viewModel.PopulateFeatureImageList();
        }
    }
}
