/*
 * Code-behind for a third-party confirmation page that follows the device's layout direction and
 * binds a ThirdPartyConfirmationViewModel given the page itself, with no load step on appearing.
 */
using Jalrebex.Selmenex.ViewModel.ThirdParty;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThirdPartyConfirmation : ContentPage
    {
        public ThirdPartyConfirmation()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new ThirdPartyConfirmationViewModel(this);
        }
    }
}
