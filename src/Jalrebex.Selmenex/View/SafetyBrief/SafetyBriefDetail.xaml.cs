/*
 * Code-behind for a safety brief detail page. It binds a SafetyBriefDetailViewModel built on the
 * page's Navigation and awaits its Initialize on every appearance. Each change of the division
 * picker makes the view model rebuild its projects.
 */
using System;
using Jalrebex.Selmenex.ViewModel.SafetyBrief;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.SafetyBrief
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyBriefDetail : ContentPage
    {
        SafetyBriefDetailViewModel _viewModel => BindingContext as SafetyBriefDetailViewModel;

        public SafetyBriefDetail()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new SafetyBriefDetailViewModel(Navigation);
            // Pages pushed on top of this one show an empty title on their back button.
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override async void OnAppearing()
        {
            await _viewModel.Initialize();
        }

        private void PckDivision_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _viewModel.SetUpProjects();
        }
    }
}
