/*
 * Code-behind for the help page; it only mirrors the device flow direction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Help : ContentPage
    {
        public Help()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
        }
    }
}
