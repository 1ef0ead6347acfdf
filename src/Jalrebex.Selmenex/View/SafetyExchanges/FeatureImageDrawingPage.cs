/*
 * Shows a captured image full screen as a modal page, with a transparent drawing overlay on top,
 * and lets the user either save it as a new feature image or delete an existing one. The
 * constructor builds the view model from the byte array and feature image, lays out the interface,
 * then wires the tap handlers; that order matters because the handlers attach to buttons that
 * SetupUserInterface creates. A FeatureImageId of zero puts a save button on screen; any other id
 * puts a delete button there instead. Save and delete both go through the safety exchange
 * controller, close modal pages, and on Android send an "Update List" message.
 */
using System.IO;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.ViewModel.Common;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;


namespace Jalrebex.Selmenex.View.SafetyExchanges
{
    using Application = Xamarin.Forms.Application;
    public class FeatureImageDrawingPage : BasePage
    {
        private Image cancelButton;
        private Image saveButton;
        private Image deleteButton;
        private TapGestureRecognizer cancelButtonTapped;

        private TapGestureRecognizer sendButtonTapped;
        private TapGestureRecognizer deleteButtonTapped;
        private RelativeLayout mainLayout;
        /// <summary>
        /// Bytes given to the constructor; the save handler stores exactly these bytes as the
        /// feature image data.
        /// </summary>
        private byte[] passedByteArray;
        private ISafetyExchangeController _seController;


        #region - Constructors -
        public FeatureImageDrawingPage(byte[] image, FeatureImage featureImage)
        {
            // Resolved from the static service provider; GetService returns null when nothing is
            // registered, and that would only surface when save or delete runs.
            _seController = StartUp.ServiceProvider.GetService<ISafetyExchangeController>();
            // Set before SetupUserInterface, because the ViewModel property and the FeatureImageId
            // check both read BindingContext.
            BindingContext = new FeatureImageViewModel(image, featureImage);
            passedByteArray = image;

            SetupUserInterface();
            SetupEventHandlers();
        }
        #endregion

        /// <summary>
        /// Yields null if BindingContext is ever replaced with a different type.
        /// </summary>
        private FeatureImageViewModel ViewModel => BindingContext as FeatureImageViewModel;

        #region - Overrides -
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The save and delete handlers hide buttons while they run, so visibility of all three
            // is restored here for when the page is shown again.
            cancelButton.IsVisible = true;
            saveButton.IsVisible = true;
            deleteButton.IsVisible = true;

        }
        #endregion

        #region - Setup -
        private void SetupUserInterface()
        {
            BackgroundColor = Color.Black;
            NavigationPage.SetHasNavigationBar(this, false);
            
            saveButton = new Image()
            {
                Source = Images.SendMomentButton,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 40,
                WidthRequest = 40
            };

            cancelButton = new Image()
            {
                Source = Images.CancelButton,
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest =  40,
                WidthRequest = 40
            };
            deleteButton = new Image()
            {
                Source = Images.DeleteButton,
                VerticalOptions = LayoutOptions.End
            };


            // The stream factory opens a new MemoryStream over ViewModel.Image each time the
            // source is loaded.
            Image canvasView = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = ImageSource.FromStream(() => new MemoryStream(ViewModel.Image))
            };

            DrawableImage drawableImage = new DrawableImage()
            {
                BackgroundColor = Color.Transparent,

            };
            // The overlay's line colour follows the view model's PenColor, since the overlay
            // inherits the page's BindingContext.
            drawableImage.SetBinding(DrawableImage.CurrentLineColorProperty, "PenColor");

            mainLayout = new RelativeLayout()
            {
                Padding = 0,
            };

            // Canvas and overlay both fill the parent from the origin; the canvas goes in first so
            // the overlay draws above it, and buttons added later sit above both.
            mainLayout.Children.Add(canvasView,
                                                 xConstraint: Constraint.Constant(0),
                                                 yConstraint: Constraint.Constant(0),
                                                 widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                                                 heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            mainLayout.Children.Add(drawableImage,
                                    xConstraint: Constraint.Constant(0),
                                    yConstraint: Constraint.Constant(0),
                                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));


            // Fixed 30 by 30 at (25, 50); these constraints set the size over the 40 by 40
            // requested on the image.
            mainLayout.Children.Add(cancelButton,
                                    xConstraint: Constraint.RelativeToParent(parent => 25),
                                    yConstraint: Constraint.Constant(50),
                                    widthConstraint: Constraint.Constant(30),
                                    heightConstraint: Constraint.Constant(30));
            // An id of zero means the image has not been stored yet, so it can be saved; a stored
            // one can only be deleted.
            if ((BindingContext as FeatureImageViewModel).FeatureImage.FeatureImageId == 0)
            {
                // Centred horizontally: on a 400 wide parent, x = 400 / 2 - 20 = 180, and the 40
                // wide button spans 180 to 220; y sits 75 above the bottom.
                mainLayout.Children.Add(saveButton,
                            xConstraint: Constraint.RelativeToParent(parent => parent.Width / 2 - 20),
                            yConstraint: Constraint.RelativeToParent(parent => parent.Height - 75),
                            widthConstraint: Constraint.Constant(40),
                            heightConstraint: Constraint.Constant(40));
            }
            else
            {
                // Placed flush with the right edge: on a 400 wide parent, x = 360, so the 40 wide
                // button ends at 400.
                mainLayout.Children.Add(deleteButton,
                                       xConstraint: Constraint.RelativeToParent(parent => parent.Width - 40),
                                       yConstraint: Constraint.Constant(50),
                                       widthConstraint: Constraint.Constant(40),
                                       heightConstraint: Constraint.Constant(40));
            }


            SetupBindings();
            Content = mainLayout;
        }

        private void SetupEventHandlers()
        {
            cancelButtonTapped = new TapGestureRecognizer();
            cancelButtonTapped.Tapped += async (sender, e) =>
            {
                // Closes the page without saving anything.
                await Application.Current.MainPage.Navigation.PopModalAsync();
            };
            cancelButton.GestureRecognizers.Add(cancelButtonTapped);


            deleteButtonTapped = new TapGestureRecognizer();
            deleteButtonTapped.Tapped += async (sender, e) =>
            {
                // Hidden so a second tap cannot start another delete while this one runs.
                deleteButton.IsVisible = false;
                await _seController.Delete(ViewModel.FeatureImage);
                // The list refresh message is sent only on Android, after the delete completes and
                // before the page is popped.
                if (Device.RuntimePlatform == Device.Android)
                {
                    MessagingCenter.Send(this, "Update List");
                }
                await Application.Current.MainPage.Navigation.PopModalAsync();

            };
            deleteButton.GestureRecognizers.Add(deleteButtonTapped);
            

            sendButtonTapped = new TapGestureRecognizer();
            sendButtonTapped.Tapped += async (sender, e) =>
            {
                // Hidden so a second tap cannot start another save while this one runs.
                cancelButton.IsVisible = false;
                saveButton.IsVisible = false;
                // Data must be assigned before Add so the stored record carries the image bytes.
                ViewModel.FeatureImage.Data = passedByteArray;
                await _seController.Add(ViewModel.FeatureImage);
                await Application.Current.MainPage.Navigation.PopModalAsync();
                // Unlike delete, here this page is popped first and the Android message is sent
                // afterwards.
                if (Device.RuntimePlatform == Device.Android)
                {
                    MessagingCenter.Send(this, "Update List");
                }



                //This is EXTRAORDINARILY hinky.  The joys of how the Android and iOS stacks get updated on Navigation.  doh!
                if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                {
                    // On platforms other than Android, one further modal page is popped if any
                    // remain.
                    if (Device.RuntimePlatform != "Android")
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                    else
                    {
                        // On Android, every remaining modal page but one is popped: with 3 left
                        // the loop runs twice, leaving 1; with 1 left nothing is popped.
                        int pagesInStack = Application.Current.MainPage.Navigation.ModalStack.Count;

                        if (pagesInStack > 1)
                        {
                            pagesInStack -= 1;
                            for (int i = 0; i < pagesInStack; i++)
                            {
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                            }
                        }
                    }
                }

            };
            saveButton.GestureRecognizers.Add(sendButtonTapped);
        }

        /// <summary>
        /// Empty; the only binding, PenColor, is set in SetupUserInterface.
        /// </summary>
        private void SetupBindings()
        {
        }
        #endregion

    }
}
