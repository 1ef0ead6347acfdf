/*
 * Code-behind for the vehicle inspection detail page. It creates its own view model from the
 * page's Navigation, has it configure itself each time the page appears, and passes picker
 * selection changes on to it.
 */
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.ViewModel.VehicleInspections;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.VehicleInspections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleInspectionDetail : ContentPage
    {
        /// <summary>
        /// Cast with as on every access, so this is null if BindingContext holds some other type.
        /// </summary>
        private VehicleInspectionDetailViewModel _viewModel => BindingContext as VehicleInspectionDetailViewModel;
        public VehicleInspectionDetail()
        {
            InitializeComponent();
            this.FlowDirection = Device.FlowDirection;
            BindingContext = new VehicleInspectionDetailViewModel(Navigation);
        }
        protected async override void OnAppearing()
        {
            // Runs on every appearance, including when returning from a pushed page.
            await _viewModel.Configure();
        }
        private void PckVehicle_OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            _viewModel.SetUpIsPersonal();
        }
        /// <summary>
        /// A new division triggers reloading its projects.
        /// </summary>
        private void PckDivision_OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            _viewModel.SetUpProjects();
        }
    }
}
