/*
 * Code-behind for a detail page that builds its own view model from the page's Navigation and
 * hands UI events to it: changing the division picker reloads projects, appearing runs async
 * initialisation, and a button opens a popup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Jalrebex.Selmenex.ViewModel.BestPractice;

namespace Jalrebex.Selmenex.View.BestPractice
{
    public partial class BestPracticeDetail : ContentPage
    {
        /// <summary>
        /// The binding context is cast on every read, so if BindingContext is ever set to another
        /// type this returns null and each handler below throws.
        /// </summary>
        BestPracticeDetailViewModel _viewModel => BindingContext as BestPracticeDetailViewModel;

        public BestPracticeDetail()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new BestPracticeDetailViewModel(Navigation);
            NavigationPage.SetBackButtonTitle(this, "");

        }

        private void PckDivision_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _viewModel.SetUpProjects();
        }

        protected override async void OnAppearing()
        {
            await _viewModel.Initialize();
        }

        private void ToolbarDeleteButton_OnClicked(object sender, EventArgs e)
        {
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            _viewModel.OnDisplayPopup();
        }
    }
}
