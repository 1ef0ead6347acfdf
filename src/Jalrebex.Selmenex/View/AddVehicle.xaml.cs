/*
 * A Xamarin.Forms page that builds its own view model, handing it the page itself, and asks that
 * view model to configure itself each time the page appears.
 */
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.ViewModel.Common;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class AddVehicle : ContentPage
    {
        /// <summary>
        /// Yields null if BindingContext holds anything other than an AddVehicleViewModel.
        /// </summary>
        private AddVehicleViewModel _viewModel => this.BindingContext as AddVehicleViewModel;

        public AddVehicle()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;

            // Set last, after the XAML is loaded.
            BindingContext = new AddVehicleViewModel(this);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, including returns from other pages, not just the first
            // one.
            await _viewModel.Configure();
        }
    }
}
