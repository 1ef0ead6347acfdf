/*
 * Code-behind for the close-call image list. The list is reloaded through PopulateHazardImageList
 * every time the page appears. On Android only, it also reloads whenever a DrawingPage sends
 * "Update List" through MessagingCenter. Tapping an item opens it for editing through the view
 * model.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.ViewModel.CloseCalls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.CloseCalls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseCallImageList : ContentPage
    {
        CloseCallImageListViewModel _viewModel => BindingContext as CloseCallImageListViewModel;

        public CloseCallImageList()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new CloseCallImageListViewModel(Navigation);
            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Subscribe<DrawingPage>(this, "Update List", sender =>
                {
                    Refresh();
                });
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS, no text shows beside the back arrow on pages pushed from here.
                NavigationPage.SetBackButtonTitle(this, "");
            }
        }

        protected override async void OnAppearing()
        {
            await _viewModel.PopulateHazardImageList();
        }

        /// <summary>
        /// Being async void lets the MessagingCenter callback start the reload without waiting on
        /// it.
        /// </summary>
        private async void Refresh()
        {
            await _viewModel.PopulateHazardImageList();
        }

        /// <summary>
        /// Casts the tapped item to HazardImage, so the list's items must be HazardImage objects.
        /// </summary>
        private void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            _viewModel.EditHazardImage((HazardImage)e.Item);
        }
    }
}
