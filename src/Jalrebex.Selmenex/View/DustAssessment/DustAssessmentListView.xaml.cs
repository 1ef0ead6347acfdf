/*
 * Code-behind for the dust assessment list. The list reloads on each appearance and, on Android,
 * when a DustSyncControl sends "Update List". Tapping an item passes it, as a DustAssessment, to
 * the view model for editing.
 */
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.ViewModel.DustAssessment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.DustAssessment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DustAssessmentListView : ContentPage
    {
        DustAssessmentListViewModel _viewModel => BindingContext as DustAssessmentListViewModel;

        public DustAssessmentListView()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new DustAssessmentListViewModel(Navigation);
            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Subscribe<DustSyncControl>(this, "Update List", sender =>
                {
                    Refresh();
                });
            }
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            // Items must be Domain.Sqlite.DustAssessment objects, since the tapped item is cast
            // directly.
            _viewModel.EditMyDustAssessment((Domain.Sqlite.DustAssessment)e.Item);
        }

        protected override async void OnAppearing()
        {
            await _viewModel.PopulateDustAssessmentList();
        }

        private async void Refresh()
        {
            await _viewModel.PopulateDustAssessmentList();
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so Xamarin.Forms does not pop
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
