/*
 * Shows an information popup bound to a new InfoPopupViewModel; only the Done button dismisses it.
 */
using System;
using Rg.Plugins.Popup.Animations;
using Jalrebex.Selmenex.ViewModel.Popups;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPopup : PopupPage
    {
        InfoPopupViewModel _viewModel => BindingContext as InfoPopupViewModel;

        public InfoPopup()
        {
            InitializeComponent();

            // Copies the device's layout direction so right-to-left locales mirror the popup.
            FlowDirection = Device.FlowDirection;
            BindingContext = new InfoPopupViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the popup stays open.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        /// <summary>
        /// Returning false keeps the popup open when the background is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// Pops the topmost popup with animation, without awaiting it.
        /// </summary>
        void BtnDone_OnClicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
