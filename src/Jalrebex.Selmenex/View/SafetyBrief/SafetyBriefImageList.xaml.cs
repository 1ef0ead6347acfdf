/*
 * Backs a page that lists feature images and reloads them from its own view model each time the
 * page appears. On Android it also reloads when a FeatureImageDrawingPage sends "Update List". A
 * tapped image is handed to the view model for editing.
 */
using Jalrebex.Selmenex.ViewModel.SafetyBrief;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.SafetyBrief
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyBriefImageList : ContentPage
    {
        /// <summary>
        /// Reads the view model back from BindingContext, so it yields null if BindingContext is
        /// later set to another type.
        /// </summary>
        private SafetyBriefImageListViewModel _viewModel { get { return BindingContext as SafetyBriefImageListViewModel; } }
        public SafetyBriefImageList()
        {
            InitializeComponent();
            FlowDirection = Device.FlowDirection;
            // The view model receives this page's Navigation, so it can push and pop pages itself.
            BindingContext = new SafetyBriefImageListViewModel(Navigation);

            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Subscribe<FeatureImageDrawingPage>(this, "Update List", (sender) =>
                {
                    Refresh();
                });
            }

            // On iOS, pages pushed from here show a back button with no title text.
            if (Device.RuntimePlatform == Device.iOS) NavigationPage.SetBackButtonTitle(this, "");
        }
        protected override async void OnAppearing()
        {
            await _viewModel.PopulateFeatureImageList();
        }
        private async void Refresh()
        {
            await _viewModel.PopulateFeatureImageList();
        }
        private void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            // The cast assumes every list item is a FeatureImage; any other item type throws
            // InvalidCastException.
            var selectedImage = (Domain.Sqlite.FeatureImage)e.Item;
            _viewModel.EditFeatureImage(selectedImage);
        }
    }
}
