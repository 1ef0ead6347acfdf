using System;
using Jalrebex.Selmenex.ViewModel.DustAssessment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.DustAssessment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DustAssessmentDetail : ContentPage
    {
        DustAssessmentDetailViewModel _viewModel => BindingContext as DustAssessmentDetailViewModel;

        public DustAssessmentDetail()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new DustAssessmentDetailViewModel(Navigation);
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

        /// <summary>
        /// Weather or ground changed: the secondary choices no longer apply, so they are reset first.
        /// </summary>
        private async void PckPrimary_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // The reset moves the secondary pickers; only the status worked out after it counts.
            _resetting = true;
            _viewModel.ResetCombos();
            _resetting = false;
            await _viewModel.DisplayDustStatus();
        }

        private bool _resetting;

        private async void PckSecondary_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_resetting)
            {
                await _viewModel.DisplayDustStatus();
            }
        }
    }
}
