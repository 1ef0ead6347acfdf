/*
 * Code-behind for a safety inspection detail page. It binds a SafetyInspectionDetailViewModel
 * built on the page's Navigation and awaits its Configure each time the page appears. A division
 * change makes the view model rebuild its projects.
 */
using System;
using Jalrebex.Selmenex.ViewModel.SafetyInspections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.SafetyInspections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyInspectionDetail : ContentPage
    {
        SafetyInspectionDetailViewModel _viewModel => BindingContext as SafetyInspectionDetailViewModel;

        public SafetyInspectionDetail()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new SafetyInspectionDetailViewModel(Navigation);
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override async void OnAppearing()
        {
            // Runs again on every return from a page pushed above this one, not only on the first
            // showing.
            await _viewModel.Configure();
        }

        private void PckDivision_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _viewModel.SetUpProjects();
        }
    }
}
