/*
 * Lists feature images through a view model created with the page's Navigation. The list reloads
 * each time the page appears and, on Android, whenever FeatureImageDrawingPage broadcasts "Update
 * List" after saving or deleting an image. Tapping a row hands that FeatureImage to the view model
 * for editing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.ViewModel.BestPractice;

namespace Jalrebex.Selmenex.View.BestPractice
{
    public partial class BestPracticeImageList : ContentPage
    {
        BestPracticeImageListViewModel _viewModel => BindingContext as BestPracticeImageListViewModel;

        public BestPracticeImageList()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new BestPracticeImageListViewModel(Navigation);
            // Only Android subscribes, which matches the drawing page, since it sends the message
            // only on Android.
            if (Device.RuntimePlatform == "Android")
            {
                MessagingCenter.Subscribe< FeatureImageDrawingPage>(this, "Update List", (sender) =>
                {
                    this.Refresh();
                });
            }
            if (Device.RuntimePlatform == "iOS")
             {
                NavigationPage.SetBackButtonTitle(this, "");
             }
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
            // Every item in the bound list must be a FeatureImage, because the cast throws
            // InvalidCastException for any other type.
            FeatureImage selectedFeatureImage = (FeatureImage)e.Item;
            _viewModel.EditFeatureImage(selectedFeatureImage);
        }
    }
}
