/*
 * Builds a page from its XAML at runtime and mirrors the device's left-to-right or right-to-left
 * layout.
 */
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            // Set after InitializeComponent so the device's direction overrides any value the XAML
            // set.
            this.FlowDirection = Device.FlowDirection;
        }
    }
}
