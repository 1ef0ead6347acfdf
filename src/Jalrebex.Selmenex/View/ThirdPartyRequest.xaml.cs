/*
 * Code-behind for a third-party request page. It binds a ThirdPartyRequestViewModel built with no
 * page or navigation and calls its Configure after the base OnAppearing on every appearance.
 */
using Jalrebex.Selmenex.ViewModel.ThirdParty;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThirdPartyRequest : ContentPage
    {
        ThirdPartyRequestViewModel _viewModel => BindingContext as ThirdPartyRequestViewModel;

        public ThirdPartyRequest()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new ThirdPartyRequestViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.Configure();
        }
    }
}
