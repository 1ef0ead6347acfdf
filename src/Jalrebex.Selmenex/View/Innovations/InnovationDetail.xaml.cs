/*
 * Code-behind for the innovation detail page. It binds an InnovationDetailViewModel given this
 * page's Navigation and runs Configure each time the page appears; the back button title is blank.
 */
using Jalrebex.Selmenex.ViewModel.Innovations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.Innovations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InnovationDetail : ContentPage
    {
        InnovationDetailViewModel _viewModel => BindingContext as InnovationDetailViewModel;

        public InnovationDetail()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new InnovationDetailViewModel(Navigation);
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override async void OnAppearing()
        {
            await _viewModel.Configure();
        }
    }
}
