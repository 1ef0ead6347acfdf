/*
 * Shows a photo full-screen with a transparent drawing layer over it, and stores or removes the
 * photo's FeatureImage through the safety-inspection controller. The constructor builds the view
 * model before the layout, because the layout reads its Image and FeatureImage and the pen binding
 * resolves against it. It then wires taps onto the image buttons. Save and delete each close this
 * modal through the app's main navigation and, on Android only, send "Update List" with this page
 * as sender. The tap handlers hide buttons, and OnDisappearing shows them again.
 */
using System.IO;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.ViewModel.Common;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.View.SafetyInspections
{
    /// <summary>
    /// Modal page showing a photo under a drawing layer: cancel, and save for a new image (id 0) or delete for a stored one.
    /// </summary>
    public class FeatureImageDrawingPage : BasePage
    {
        private Image cancelButton;
        private Image saveButton;
        private Image deleteButton;
        private readonly byte[] passedByteArray;
        private readonly ISafetyInspectionController _siController;

        public FeatureImageDrawingPage(byte[] image, FeatureImage featureImage)
        {
            _siController = StartUp.ServiceProvider.GetService<ISafetyInspectionController>();
            // Must come before SetupUserInterface, which reads ViewModel.Image and
            // ViewModel.FeatureImage; until BindingContext is set, the as-cast in ViewModel yields
            // null.
            BindingContext = new FeatureImageViewModel(image, featureImage);
            passedByteArray = image;
            SetupUserInterface();
            SetupEventHandlers();
        }

        private FeatureImageViewModel ViewModel => BindingContext as FeatureImageViewModel;

        /// <summary>
        /// Uses the application's main page navigation rather than this page's own, so every
        /// PopModalAsync here acts on the app-wide modal stack.
        /// </summary>
        private static INavigation MainNavigation => Xamarin.Forms.Application.Current.MainPage.Navigation;

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Shows again the buttons that the save and delete handlers hide, so a reused instance
            // starts with them visible.
            cancelButton.IsVisible = true;
            saveButton.IsVisible = true;
            deleteButton.IsVisible = true;
        }

        void SetupUserInterface()
        {
            BackgroundColor = Color.Black;
            NavigationPage.SetHasNavigationBar(this, false);
            cancelButton = new Image { Source = Images.CancelButton, HorizontalOptions = LayoutOptions.Start, HeightRequest = 40, WidthRequest = 40 };
            saveButton = new Image { Source = Images.SendMomentButton, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.End, HeightRequest = 40, WidthRequest = 40 };
            deleteButton = new Image { Source = Images.DeleteButton, VerticalOptions = LayoutOptions.End };
            // The factory opens a fresh MemoryStream over the bytes each time the source loads, so
            // a reload never meets a stream that has already been read.
            var image = new Image { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Source = ImageSource.FromStream(() => new MemoryStream(ViewModel.Image)) };
            var drawing = new DrawableImage { BackgroundColor = Color.Transparent };
            // The path resolves against the inherited BindingContext, the FeatureImageViewModel,
            // so the stroke colour follows its PenColor.
            drawing.SetBinding(DrawableImage.CurrentLineColorProperty, "PenColor");

            var mainLayout = new RelativeLayout { Padding = new Thickness(0) };
            mainLayout.Children.Add(image, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));
            // Added after the photo with the same full-size bounds, so the drawing layer sits
            // above it.
            mainLayout.Children.Add(drawing, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));
            mainLayout.Children.Add(cancelButton, Constraint.Constant(25), Constraint.Constant(50), Constraint.Constant(30), Constraint.Constant(30));
            if (ViewModel.FeatureImage.FeatureImageId == 0)
            {
                // Centred 75 above the bottom: on a 400-wide parent x = 400/2 − 20 = 180, so the
                // 40-wide button spans 180 to 220.
                mainLayout.Children.Add(saveButton, Constraint.RelativeToParent(p => p.Width / 2 - 20), Constraint.RelativeToParent(p => p.Height - 75), Constraint.Constant(40), Constraint.Constant(40));
            }
            else
            {
                // Flush with the right edge: on a 400-wide parent x = 360, and its top at 50 lines
                // up with cancel.
                mainLayout.Children.Add(deleteButton, Constraint.RelativeToParent(p => p.Width - 40), Constraint.Constant(50), Constraint.Constant(40), Constraint.Constant(40));
            }
            Content = mainLayout;
        }

        void SetupEventHandlers()
        {
            var cancelTapped = new TapGestureRecognizer();
            cancelTapped.Tapped += async (sender, e) => await MainNavigation.PopModalAsync();
            cancelButton.GestureRecognizers.Add(cancelTapped);

            var deleteTapped = new TapGestureRecognizer();
            deleteTapped.Tapped += async (sender, e) =>
            {
                // Hidden so a second tap cannot start another delete while this one runs.
                deleteButton.IsVisible = false;
                await _siController.Delete(ViewModel.FeatureImage);
                if (Device.RuntimePlatform == Device.Android)
                {
                    // MessagingCenter matches subscriptions by sender type, so only subscribers
                    // registered for this exact class receive this message.
                    MessagingCenter.Send(this, "Update List");
                }
                await MainNavigation.PopModalAsync();
            };
            deleteButton.GestureRecognizers.Add(deleteTapped);

            var saveTapped = new TapGestureRecognizer();
            saveTapped.Tapped += async (sender, e) =>
            {
                // Hidden so a second tap cannot add the image twice; the original bytes are saved, not the strokes.
                cancelButton.IsVisible = false;
                saveButton.IsVisible = false;
                ViewModel.FeatureImage.Data = passedByteArray;
                await _siController.Add(ViewModel.FeatureImage);
                // Closes this page first, so the count read below excludes it.
                await MainNavigation.PopModalAsync();
                if (Device.RuntimePlatform == Device.Android)
                {
                    MessagingCenter.Send(this, "Update List");
                }
                // Close the modal pages beneath as the siblings do: one more elsewhere, all but the last on Android.
                int count = MainNavigation.ModalStack.Count;
                if (count > 0)
                {
                    // On Android with 3 modal pages left, pops = 2, which leaves one open; with 0
                    // left, the count check skips any further pops.
                    int pops = Device.RuntimePlatform != Device.Android ? 1 : count - 1;
                    for (int i = 0; i < pops; i++)
                    {
                        await MainNavigation.PopModalAsync();
                    }
                }
            };
            saveButton.GestureRecognizers.Add(saveTapped);
        }
    }
}
