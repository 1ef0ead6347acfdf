/*
 * Shows a picture given as bytes in a full-screen modal page, with a transparent drawing surface
 * stretched over it, then either stores the picture as a new feature image or deletes an existing
 * one. The constructor resolves the safety brief controller and wraps the bytes and feature image
 * in a view model used as binding context. It then builds the layout and finally wires tap
 * handlers onto the button images built there. A FeatureImageId of 0 shows save and cancel; any
 * other id shows cancel and delete. After saving or deleting, the page closes modals and, on
 * Android, broadcasts "Update List".
 */
using System;
using System.IO;
using Xamarin.Forms;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Jalrebex.Selmenex;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.ViewModel.Common;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.View.SafetyBrief
{
    using Application = Xamarin.Forms.Application;
    /// <summary>
    /// Ajoute l'image souhaitée a la tâche
    /// </summary>
    public class FeatureImageDrawingPage : BasePage
    {
        /// <summary>
        /// Bouton pour annuler la page, ne pas vouloir prendre en compte les changement
        /// que l'on aurait pu modifier dans le dessin
        /// </summary>
        Image cancelButton;
        /// <summary>
        /// Bouton save qui va enregistrer l'image en byte[]
        /// </summary>
        Image saveButton;
        /// <summary>
        /// Bouton delete qui va supprimer l'image selectionner
        /// </summary>
        Image deleteButton;
        /// <summary>
        /// Bouton cancel, Back
        /// </summary>
        TapGestureRecognizer cancelButtonTapped;
        /// <summary>
        /// Bouton envoyer, sauvegarder l'image (byte[])
        /// </summary>
        TapGestureRecognizer sendButtonTapped;
        /// <summary>
        /// Bouton pour Supprimer l'image selectionner, supprime
        /// </summary>
        TapGestureRecognizer deleteButtonTapped;
        /// <summary>
        /// Notre layout des boutton et de l'image, ce qui va permetre de dessiner
        /// comme sur une  feuille
        /// </summary>
        RelativeLayout mainLayout;
        /// <summary>
        /// Notre image passer en byte[]
        /// </summary>
        byte[] passedByteArray;

        /// <summary>
        /// Resolved once in the constructor from the app's service provider and shared by the save
        /// and delete handlers.
        /// </summary>
        ISafetyBriefController _sbController ;

        public FeatureImageDrawingPage(byte[] image, FeatureImage featureImage)
        {
            _sbController = StartUp.ServiceProvider.GetService<ISafetyBriefController>();
            // Must be set before SetupUserInterface, which reads the view model for the image
            // stream, the pen color binding and the id check.
            BindingContext = new FeatureImageViewModel(image,featureImage);

            // Kept apart from the view model; the save handler writes exactly these bytes into
            // FeatureImage.Data.
            passedByteArray = image;

            SetupUserInterface();
            // Runs after the UI setup because it attaches recognizers to button images that
            // SetupUserInterface creates.
            SetupEventHandlers();
        }


        /// <summary>
        /// Yields null if the binding context is replaced by something other than a
        /// FeatureImageViewModel.
        /// </summary>
        private FeatureImageViewModel ViewModel => BindingContext as FeatureImageViewModel;

        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Restores the buttons that the save and delete handlers hide while they run, so this
            // page instance shows them again if it reappears.
            cancelButton.IsVisible = true;
            saveButton.IsVisible = true;
            deleteButton.IsVisible = true;

        }
        void SetupUserInterface()
        {
            BackgroundColor = Color.Black;
            NavigationPage.SetHasNavigationBar(this, false);
            cancelButton = new Image { Source = Images.CancelButton, HorizontalOptions = LayoutOptions.Start, HeightRequest = 40, WidthRequest = 40 };
            saveButton = new Image
            {
                Source = Images.SendMomentButton,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 40,
                WidthRequest = 40
            };
            deleteButton = new Image { Source = Images.DeleteButton, VerticalOptions = LayoutOptions.End };

            // The factory builds a fresh MemoryStream over ViewModel.Image each time the source is
            // read, so a consumed stream is never reused.
            Image image = new Image { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Source = ImageSource.FromStream(() => { return new MemoryStream(ViewModel.Image); })
        };

            // Transparent so the picture underneath stays visible; its pen color follows the view
            // model's PenColor through the inherited binding context.
            DrawableImage di = new DrawableImage { BackgroundColor = Color.Transparent };
            di.SetBinding(DrawableImage.CurrentLineColorProperty, "PenColor");

            mainLayout = new RelativeLayout { Padding = new Thickness(0) };
            mainLayout.Children.Add(image,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                Constraint.RelativeToParent((parent) => { return parent.Height; }));
            // Added after the picture with the same full-size constraints, so the drawing surface
            // lies exactly over it and above it.
            mainLayout.Children.Add(di,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                Constraint.RelativeToParent((parent) => { return parent.Height; }));
            // Fixed 30 by 30 box at (25, 50); these constraints set the displayed size rather than
            // the 40 requested on the image.
            mainLayout.Children.Add(cancelButton,
                Constraint.RelativeToParent(parent => 25),
                Constraint.Constant(50),
                Constraint.Constant(30),
                Constraint.Constant(30));

            // An id of 0 is treated as a feature image not yet added, so it can only be saved; any
            // other id can only be deleted.
            if (((FeatureImageViewModel)BindingContext).FeatureImage.FeatureImageId == 0)
            {
                // Centered near the bottom: on a 400 by 800 parent the 40-point button sits at x =
                // 180 and y = 725.
                mainLayout.Children.Add(saveButton,
                    Constraint.RelativeToParent((parent) => { return (parent.Width / 2) - 20; }),
                    Constraint.RelativeToParent((parent) => { return parent.Height - 75; }),
                    Constraint.Constant(40),
                    Constraint.Constant(40));
            }
            else
            {
                // Placed flush with the right edge, since x = width - 40 matches its width, at the
                // same height as the cancel button.
                mainLayout.Children.Add(deleteButton,
                Constraint.RelativeToParent((parent) => { return parent.Width - 40; }),
                Constraint.Constant(50),
                Constraint.Constant(40),
                Constraint.Constant(40));
            }
            SetupBindings();
            Content = mainLayout;
        }
        void SetupEventHandlers()
        {
            // cancel button
            cancelButtonTapped = new TapGestureRecognizer();
            cancelButtonTapped.Tapped += async (sender, e) =>
            {
                // Leaves without calling the controller, so the picture is not added and nothing
                // is deleted.
                await Application.Current.MainPage.Navigation.PopModalAsync();
            };
            cancelButton.GestureRecognizers.Add(cancelButtonTapped);
            // delete button
            deleteButtonTapped = new TapGestureRecognizer();
            deleteButtonTapped.Tapped += async (sender, e) =>
            {
                // Hidden so a second tap cannot start another delete while this one runs.
                deleteButton.IsVisible = false;
                // The page closes only after the controller has finished deleting the view model's
                // feature image.
                await _sbController.Delete(((FeatureImageViewModel)BindingContext).FeatureImage);
                if (Device.RuntimePlatform == Device.Android)
                {
                    // Sent only on Android, with this page as sender, so subscribers listening for
                    // this sender type can reload their lists.
                    MessagingCenter.Send(this, "Update List");
                }
                await Application.Current.MainPage.Navigation.PopModalAsync();
            };
            deleteButton.GestureRecognizers.Add(deleteButtonTapped);
            // save button
            sendButtonTapped = new TapGestureRecognizer();
            sendButtonTapped.Tapped += async (sender, e) =>
            {
                // Hidden so a second tap cannot add the image twice; OnDisappearing shows them
                // again.
                cancelButton.IsVisible = false;
                saveButton.IsVisible = false;

                ViewModel.FeatureImage.Data = passedByteArray;
                await _sbController.Add(ViewModel.FeatureImage);
                // Closes this page first; the lines below then close modals still beneath it.
                await Application.Current.MainPage.Navigation.PopModalAsync();
                if (Device.RuntimePlatform == Device.Android)
                {
                    MessagingCenter.Send(this, "Update List");
                }
                // Other platforms close one more modal; Android closes all but one remaining
                // modal, e.g. a count of 3 pops 2 pages, while a count of 1 pops nothing.
                if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                {
                    if (Device.RuntimePlatform != Device.Android) await Application.Current.MainPage.Navigation.PopModalAsync();
                    else
                    {
                        int count = Application.Current.MainPage.Navigation.ModalStack.Count;
                        if (count > 1)
                        {
                            count -= 1;
                            for (int i = 0; i < count; i++)
                            {
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                            }
                        }
                    }
                }
            };
            saveButton.GestureRecognizers.Add(sendButtonTapped);
        }
        void SetupBindings()
        {
        }
    }
}
