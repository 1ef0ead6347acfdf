/*
 * Code-behind for the vehicle inspection list page. It creates its view model, reloads the list
 * each time the page appears, and hands a tapped inspection to the view model for editing.
 */
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.ViewModel.VehicleInspections;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.VehicleInspections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleInspectionListView : ContentPage
    {
        private VehicleInspectionListViewModel _viewModel => BindingContext as VehicleInspectionListViewModel;

        public VehicleInspectionListView()
        {
            InitializeComponent();
            this.FlowDirection = Device.FlowDirection;
            BindingContext = new VehicleInspectionListViewModel(Navigation);
            // On iOS, an empty back title makes pages pushed from here show only the back arrow.
            if (Device.RuntimePlatform == Device.iOS)
            {     
                NavigationPage.SetBackButtonTitle(this, "");
            }
        }
        protected async override void OnAppearing()
        {
            // Reloading on each appearance shows edits made on a pushed page once the user
            // returns.
            await _viewModel.PopulateVehicleInspectionList();
        }
        private void OnItemSelected(object sender, ItemTappedEventArgs itemTappedEventArgs)
        { 
            // The direct cast throws InvalidCastException if the list holds items that are not
            // VehicleInspection.
            var selVehicleInspection = (VehicleInspection)itemTappedEventArgs.Item;
            _viewModel.EditMyVehicleInspection(selVehicleInspection);
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so this page is not popped.
            return true;
        }
    }
}
