/*
 * Full-screen modal page that shows an image under a transparent drawing layer and lets the user
 * either store it as a new FeatureImage or delete an existing one. The constructor resolves
 * IBestPracticeController and wraps the bytes and entity in a FeatureImageViewModel. It then
 * builds the layout and only afterwards wires the tap handlers. Whether the page shows a save or a
 * delete button depends on whether the FeatureImage already has an id. After a save or delete the
 * page pops itself and, on Android, broadcasts "Update List" so list pages reload.
 */
using FFImageLoading;
using Xamarin.CommunityToolkit.Behaviors;
using FFImageLoading.Transformations;
using FFImageLoading.Forms;
using System;
using System.IO;
using Xamarin.Forms;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.ViewModel.Common;

using Microsoft.Extensions.DependencyInjection;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.View.BestPractice
{
    using Application = Xamarin.Forms.Application;
    public class FeatureImageDrawingPage : BasePage
    {
        Image cancelButton;
        Image saveButton;
        Image deleteButton;
        RelativeLayout mainLayout;
        TapGestureRecognizer cancelButtonTapped;
        TapGestureRecognizer sendButtonTapped;
        TapGestureRecognizer deleteButtonTapped;
        /// <summary>
        /// Holds the constructor's image bytes, and the save handler copies exactly these bytes
        /// into FeatureImage.Data.
        /// </summary>
        byte[] passedByteArray;
        /// <summary>
        /// Resolved once in the constructor, and GetService returns null if no controller is
        /// registered, which would only show when save or delete is tapped.
        /// </summary>
        IBestPracticeController _bpController;

        public FeatureImageDrawingPage(byte[] image, FeatureImage featureImage) : base()
        {
            _bpController = StartUp.ServiceProvider.GetService<IBestPracticeController>();

            BindingContext = new FeatureImageViewModel(image, featureImage);
            passedByteArray = image;
            // Layout must run first, because SetupEventHandlers adds recognizers to cancelButton,
            // saveButton and deleteButton, which stay null until SetupUserInterface creates them.
            SetupUserInterface();
            SetupEventHandlers();
        }

        FeatureImageViewModel ViewModel => BindingContext as FeatureImageViewModel;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// The save and delete handlers hide buttons while they run, and making all three visible
        /// again here restores them if the same instance is shown again.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            cancelButton.IsVisible = true;
            saveButton.IsVisible = true;
            deleteButton.IsVisible = true;
        }

        void SetupUserInterface()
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
                HeightRequest = 40,
                WidthRequest = 40,
            };
            // No size is set here, so it gets its 40 by 40 size from the layout constraints in the
            // else branch below.
            deleteButton = new Image()
            {
                Source = Images.DeleteButton,
                VerticalOptions = LayoutOptions.End,
            };

            // The factory opens a fresh MemoryStream over the view model's bytes each time the
            // source loads, so the image can be read more than once.
            var image = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = ImageSource.FromStream(() => new MemoryStream(ViewModel.Image))
            };

            var DrawingView = new DrawableImage()
            {
                BackgroundColor = Color.Transparent
            };

            // Pen colour follows the view model's PenColor property through the binding context
            // set in the constructor.
            DrawingView.SetBinding(DrawableImage.CurrentLineColorProperty, "PenColor");

            mainLayout = new RelativeLayout { Padding = new Thickness(0) };

            mainLayout.Children.Add(image,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                Constraint.RelativeToParent((parent) => { return parent.Height; })
            );

            // Added after the image with the same full-size constraints, so the transparent
            // drawing surface sits on top and takes touches over the whole picture.
            mainLayout.Children.Add(DrawingView,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                Constraint.RelativeToParent((parent) => { return parent.Height; })
            );


            mainLayout.Children.Add(cancelButton,
                Constraint.RelativeToParent((parent) => { return 25; }),
                Constraint.Constant(50),
                Constraint.Constant(30),
                Constraint.Constant(30)
            );
               // An id of 0 marks an unsaved image, which gets the save button centred near the
               // bottom, e.g. a 400 by 800 parent places the 40-pixel button at x 180, y 725. Any
               // other id shows the delete button at the top-right corner (x = width - 40).
               if (((FeatureImageViewModel)BindingContext).FeatureImage.FeatureImageId==0)
               {
                    mainLayout.Children.Add(saveButton,
                        Constraint.RelativeToParent((parent) => { return parent.Width / 2 - 20; }),
                        Constraint.RelativeToParent((parent) => { return parent.Height - 75; }),
                        Constraint.Constant(40),
                        Constraint.Constant(40)
                    );
               }
               else
               {
                    mainLayout.Children.Add(deleteButton,
                        Constraint.RelativeToParent((parent) => { return parent.Width - 40; }),
                        Constraint.Constant(50),
                        Constraint.Constant(40),
                        Constraint.Constant(40)
                );
            }
            
            SetupBindings();
            // Set the Content of the ContentPage
            Content = mainLayout;
        }

        void SetupEventHandlers()
        {
            cancelButtonTapped = new TapGestureRecognizer();
            cancelButtonTapped.Tapped += async (object sender, EventArgs e) =>
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
            };
            cancelButton.GestureRecognizers.Add(cancelButtonTapped);

            deleteButtonTapped = new TapGestureRecognizer();
            deleteButtonTapped.Tapped += async (object sender, EventArgs e) =>
            {
                // Hidden so a second tap cannot start another delete while this one runs.
                deleteButton.IsVisible = false;
                // The delete is awaited before the message is sent, so a list reloading on "Update
                // List" no longer sees the removed image.
                await _bpController.Delete(ViewModel.FeatureImage);
                if (Device.RuntimePlatform == "Android")
                {
                    MessagingCenter.Send(this, "Update List");
                }
                await Application.Current.MainPage.Navigation.PopModalAsync();
            };
            deleteButton.GestureRecognizers.Add(deleteButtonTapped);

            sendButtonTapped = new TapGestureRecognizer();
            sendButtonTapped.Tapped += async (object sender, EventArgs e) =>
            {
                cancelButton.IsVisible = false;
                saveButton.IsVisible = false;
                ViewModel.FeatureImage.Data = passedByteArray;
                
                await _bpController.Add(ViewModel.FeatureImage);
                await Application.Current.MainPage.Navigation.PopModalAsync();
                // On the save path the message goes out only after this page has been popped,
                // whereas the delete path sends it before popping.
                if (Device.RuntimePlatform == "Android")
                {
                    MessagingCenter.Send(this, "Update List");
                }
                // Modals still underneath are also dismissed: off Android with one more pop, on
                // Android all but one. For example, three remaining modals on Android give
                // pageCount 2 and two pops, leaving one.
                if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                {
                    if (Device.RuntimePlatform != "Android")
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                    else
                    {
                        // Android app crashes when poping just one time, but poping more than once works
                        int pageCount = Application.Current.MainPage.Navigation.ModalStack.Count;
                        if (pageCount > 1)
                        {
                            pageCount = pageCount - 1;
                            for (int i = 0; i < pageCount; i++)
                            {
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                            }
                        }
                    }
                }
            };
            saveButton.GestureRecognizers.Add(sendButtonTapped);
        }

        void SetupBindings() { }
    }

}
