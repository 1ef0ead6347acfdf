/*
 * Code-behind for a third-party profile page. It binds a ThirdPartyProfileViewModel built on the
 * page's Navigation and awaits its Configure, after the base OnAppearing, every time the page
 * appears.
 */
using Jalrebex.Selmenex.ViewModel.ThirdParty;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThirdPartyProfile : ContentPage
    {
        ThirdPartyProfileViewModel _viewModel => BindingContext as ThirdPartyProfileViewModel;

        public ThirdPartyProfile()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new ThirdPartyProfileViewModel(Navigation);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _viewModel.Configure();
        }
    }
}
