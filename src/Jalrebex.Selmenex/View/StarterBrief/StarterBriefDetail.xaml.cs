/*
 * Code-behind for a starter brief detail page. It binds a StarterBriefDetailViewModel built on the
 * page's Navigation and awaits its Initialize on every appearance. A division change makes the
 * view model rebuild its projects.
 */
using System;
using Jalrebex.Selmenex.ViewModel.StarterBrief;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.StarterBrief
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StarterBriefDetail : ContentPage
    {
        StarterBriefDetailViewModel _viewModel => BindingContext as StarterBriefDetailViewModel;

        public StarterBriefDetail()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new StarterBriefDetailViewModel(Navigation);
            // Pages pushed above this one show an empty back-button title.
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
