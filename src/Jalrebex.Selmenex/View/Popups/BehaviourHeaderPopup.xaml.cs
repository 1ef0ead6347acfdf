/*
 * A popup page that builds its own view model, asks it to configure itself each time the page
 * appears, and stays open when the hardware back button is pressed or the background is tapped.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.ViewModel.Popups;

namespace Jalrebex.Selmenex.View.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BehaviourHeaderPopup : PopupPage
    {
        /// <summary>
        /// Gives null if BindingContext holds anything other than this view model.
        /// </summary>
        BehaviourHeaderPopupViewModel _viewModel => BindingContext as BehaviourHeaderPopupViewModel;

        public BehaviourHeaderPopup()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new BehaviourHeaderPopupViewModel();

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not just the first.
            await _viewModel.Configure();
        }


        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup stays open.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open after a background tap.
            return false;
        }
    }
}
