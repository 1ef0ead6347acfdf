/*
 * Popup page that creates its view model with the page's navigation and awaits that model's setup
 * each time the page appears.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LsrPopup : PopupPage
    {
        private ViewModel.Popups.LsrPopupViewModel _viewModel => BindingContext as ViewModel.Popups.LsrPopupViewModel;

        public LsrPopup()
        {
            InitializeComponent();
            FlowDirection = Device.FlowDirection;

            BindingContext = new ViewModel.Popups.LsrPopupViewModel(Navigation);
        }
        
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            
            await _viewModel.Configure();
        }

        protected override bool OnBackButtonPressed()
        {
            // True marks the back press handled, so the popup stays open.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // False keeps the popup open when its background is tapped.
            return false;
        }
    }
}
