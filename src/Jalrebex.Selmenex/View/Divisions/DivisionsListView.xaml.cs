/*
 * Code-behind for the divisions list. It mirrors the device flow direction and binds a new
 * DivisionsListViewModel.
 */
using Jalrebex.Selmenex.ViewModel.Divisions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.Divisions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DivisionsListView : ContentPage
    {
        public DivisionsListView()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new DivisionsListViewModel();
        }
    }
}
