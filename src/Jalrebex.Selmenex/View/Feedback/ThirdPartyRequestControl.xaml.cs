/*
 * Code-behind for the third-party request page. It binds a new ThirdPartyRequestControlViewModel
 * and starts it on the first appearance only.
 */
using Jalrebex.Selmenex.ViewModel.Feedback;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.Feedback
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThirdPartyRequestControl : ContentPage
    {
        ThirdPartyRequestControlViewModel _viewModel => BindingContext as ThirdPartyRequestControlViewModel;
        /// <summary>
        /// Kept per page instance, so a new page object starts false and will call Start again.
        /// </summary>
        bool _started;

        public ThirdPartyRequestControl()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new ThirdPartyRequestControlViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Start runs the upload, so it must not run again when the page reappears.
            if (_started)
            {
                return;
            }
            _started = true;
            _viewModel.Start();
        }
    }
}
