/*
 * Code-behind for the close-call detail page. It creates its CloseCallViewModel with this page's
 * Navigation and calls Configure each time the page appears. It asks the view model to rebuild
 * projects whenever the division picker's selection changes.
 */
using System;
using Jalrebex.Selmenex.ViewModel.CloseCalls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.CloseCalls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseCallDetail : ContentPage
    {
        /// <summary>
        /// Null whenever BindingContext is not a CloseCallViewModel.
        /// </summary>
        CloseCallViewModel _viewModel => BindingContext as CloseCallViewModel;

        public CloseCallDetail()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new CloseCallViewModel(Navigation);
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override async void OnAppearing()
        {
            await _viewModel.Configure();
        }

        private void PckDivision_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _viewModel.SetUpProjects();
        }
    }
}
