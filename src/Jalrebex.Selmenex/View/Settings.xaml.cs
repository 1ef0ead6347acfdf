/*
 * Code-behind for the settings page. It loads its SettingsViewModel on every appearance and stores
 * a new division or project default as soon as a real choice is made. On leaving, it broadcasts
 * "UpdateDefaults" with this page as sender for any subscriber.
 */
using System;
using Jalrebex.Selmenex.ViewModel.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : ContentPage
    {
        SettingsViewModel _viewModel => BindingContext as SettingsViewModel;

        public Settings()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new SettingsViewModel(this);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _viewModel.Configure();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The message is sent on every departure, whether or not a default changed.
            MessagingCenter.Send(this, "UpdateDefaults");
        }

        // A cleared or reloaded list leaves no selection; only a real choice is stored.
        private void PckDivision_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (((Picker)sender).SelectedIndex < 0)
            {
                return;
            }
            // Projects are rebuilt for the new division before the division default is stored.
            _viewModel.SetUpProjects();
            _viewModel.UpdateDivDefault();
        }

        private void PckProject_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (((Picker)sender).SelectedIndex < 0)
            {
                return;
            }
            _viewModel.UpdateProjectDefault();
        }
    }
}
