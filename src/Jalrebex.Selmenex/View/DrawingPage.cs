/*
 * Modal page that shows an image full screen under a transparent drawable overlay, with a cancel
 * button and either a save or a delete button. A HazardImage with id 0 gets the save button, which
 * stores the constructor's bytes through the close-call controller and then unwinds the modal
 * stack; any other id gets the delete button, which removes the record and closes the page. The
 * constructor must set the DrawingViewModel as binding context before building the layout, and the
 * layout must exist before the tap handlers are attached to its buttons. On Android both actions
 * send an "Update List" message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Acr.UserDialogs;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.ViewModel;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.View
{
    using Application = Xamarin.Forms.Application;
    public class DrawingPage : BasePage
    {
        #region Fields

        private Image cancelButton;
        private Image saveButton;
        private Image deleteButton;
        private TapGestureRecognizer cancelButtonTapped;
        private TapGestureRecognizer sendButtonTapped;
        private TapGestureRecognizer deleteButtonTapped;
        private RelativeLayout mainLayout;
        /// <summary>
        /// Kept so the save handler can store exactly the bytes passed in, assigning them to
        /// HazardImg.Data before adding.
        /// </summary>
        private byte[] passedByteArray;
        private readonly ICloseCallController _ccController;
        #endregion

        public DrawingPage(byte[] image, HazardImage hazardImage)
        {
            // GetService returns null rather than throwing when no ICloseCallController is
            // registered.
            _ccController = StartUp.ServiceProvider.GetService<ICloseCallController>();
            BindingContext = new DrawingViewModel(image, hazardImage);
            passedByteArray = image;
            SetupUserInterface();
            SetupEventHandlers();
        }

        #region Properties

        /// <summary>
        /// Reads the binding context with as, so it yields null if the context is replaced by
        /// anything other than a DrawingViewModel.
        /// </summary>
        private DrawingViewModel ViewModel => BindingContext as DrawingViewModel;

        #endregion

        #region Methods

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Restores the buttons the save handler hides, so they show again if the same page
            // instance appears later.
            cancelButton.IsVisible = true;
            saveButton.IsVisible = true;
            deleteButton.IsVisible = true;
        }

        private void SetupUserInterface()
        {
            BackgroundColor = Color.Black;
            NavigationPage.SetHasNavigationBar(this, false);

            cancelButton = new Image
            {
                Source = Images.CancelButton,
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 40,
                WidthRequest = 40
            };

            saveButton = new Image
            {
                Source = Images.SendMomentButton,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 40,
                WidthRequest = 40
            };

            deleteButton = new Image
            {
                Source = Images.DeleteButton,
                VerticalOptions = LayoutOptions.End,
            };

            var image = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = ImageSource.FromStream(() =>
                    new MemoryStream(ViewModel.Image))
            };

            var drawingImage = new DrawableImage
            {
                BackgroundColor = Color.Transparent
            };
            
            // Pen colour follows the PenColor property of the binding context, which is the
            // DrawingViewModel.
            drawingImage.SetBinding(DrawableImage.CurrentLineColorProperty, "PenColor");
            
            mainLayout = new RelativeLayout
            {
                Padding = new Thickness(0)
            };
            
            mainLayout.Children.Add(image, Constraint.Constant(0), Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                Constraint.RelativeToParent((parent) => { return parent.Height; }));
            
            // Added after the photo with the same full-size constraints, so the drawing layer sits
            // exactly on top of it.
            mainLayout.Children.Add(drawingImage, Constraint.Constant(0), Constraint.Constant(0),
            Constraint.RelativeToParent((parent) => { return parent.Width; }),
            Constraint.RelativeToParent((parent) => { return parent.Height; }));
            
            // Placed 25 from the left and 50 from the top at 30 by 30, which overrides its 40 by
            // 40 size requests.
            mainLayout.Children.Add(cancelButton, Constraint.RelativeToParent((parent) => { return 25; }),
                Constraint.Constant(50), Constraint.Constant(30),Constraint.Constant(30));
            // A zero id shows save, any other id shows delete. Save is centred and 75 above the
            // bottom: in a 400 by 800 parent it lands at x 180, y 725.
            if (((DrawingViewModel) BindingContext).HazardImg.HazardImageId == 0)
            {
                mainLayout.Children.Add(saveButton,Constraint.RelativeToParent((parent) => { return (parent.Width/2)-20; }),
                    Constraint.RelativeToParent((parent) => { return parent.Height-75; }), Constraint.Constant(40),Constraint.Constant(40));
            }
            else
            {   
                // Sits flush with the right edge: a 400-wide parent puts it at x 360, 50 from the
                // top; the 40 by 40 constraint gives it a size it does not request.
                mainLayout.Children.Add(deleteButton,Constraint.RelativeToParent((parent) => { return (parent.Width)-40; }),
                    Constraint.Constant(50), Constraint.Constant(40),Constraint.Constant(40));
            }
            
            SetupBindings();

            Content = mainLayout;
        }


        private void SetupEventHandlers()
        {
            cancelButtonTapped = new TapGestureRecognizer();
            cancelButtonTapped.Tapped += async (sender, e) =>
            { 
                // Closes this page without writing anything.
                await Application.Current.MainPage.Navigation.PopModalAsync();
            };
            cancelButton.GestureRecognizers.Add(cancelButtonTapped);
            
            deleteButtonTapped = new TapGestureRecognizer();
            deleteButtonTapped.Tapped += async (sender, e) =>
            {
                // Deletion is awaited first, so the Android list refresh and the page close happen
                // only after it finishes.
                await _ccController.Delete(ViewModel.HazardImg);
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
                // Hidden while saving; OnDisappearing makes them visible again.
                cancelButton.IsVisible = false;
                saveButton.IsVisible = false;
                ViewModel.HazardImg.Data = passedByteArray;


                await _ccController.Add(ViewModel.HazardImg);

                await Application.Current.MainPage.Navigation.PopModalAsync();
                // This first pop closes the drawing page itself; the Android message is sent
                // afterwards.
                if (Device.RuntimePlatform == Device.Android)
                {
                    MessagingCenter.Send(this, "Update List");
                }

                // Further unwinding: off Android one more page is popped; on Android all but one
                // remaining modal are popped, so a stack of 3 gives size 2 and two pops, leaving
                // 1, while a stack of 1 pops nothing.
                if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                {
                    if (Device.RuntimePlatform != Device.Android)
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                    else
                    {
                        var size = Application.Current.MainPage.Navigation.ModalStack.Count;
                        
                        if (size > 1)
                        {
                            size = size - 1;
                    
                            for (int i = 0; i < size; i++)
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                        }
                    }
                }
                
                
            };
            saveButton.GestureRecognizers.Add(sendButtonTapped);
        }

        private void SetupBindings()
        {
        }

        #endregion
    }

}
