/*
 * Camera screen shown on a black background with no navigation bar. It keeps its own
 * CameraViewModel apart from the binding context, and each time it appears it copies the
 * CloseCallId of the HazardImage in the binding context into that view model.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.ViewModel;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit;

namespace Jalrebex.Selmenex
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class CameraPage : BasePage
    {
        private readonly CameraViewModel _viewModel;

        public CameraViewModel ViewModel => _viewModel;

        public CameraPage()
        {
            InitializeComponent();
            
            BackgroundColor = Color.Black;
            
            NavigationPage.SetHasNavigationBar(this, false);
            _viewModel = new CameraViewModel();
        }

        protected override async void OnAppearing()
        {
            // The cast throws InvalidCastException when the context holds anything other than a
            // HazardImage; a null context passes through and skips the copy below.
            BindingContext = (HazardImage)base.BindingContext;

            HazardImage hazardImage = (HazardImage)base.BindingContext;
            if (hazardImage != null)
            {
                ViewModel.CloseCallId = hazardImage.CloseCallId;
            }
        }

        protected override async void OnDisappearing()
        {
            
        }
    }

}
