/*
 * Holds the images attached to one parent record and lets the user add, attach, edit and delete
 * them. The list is loaded through a controller resolved from the service provider and exposed
 * with its count for binding. New images come from the camera or the photo library, and edits
 * reuse an existing image; each path opens a modal drawing page with the image bytes.
 * ParentStarterBrief must be set before loading or before adding or attaching, because those paths
 * read its Id. Deleting goes through the controller and then reloads the whole list.
 */
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.View.StarterBrief;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Permissions = Xamarin.Essentials.Permissions;

namespace Jalrebex.Selmenex.ViewModel.StarterBrief
{
    public class StarterBriefImageListViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        /// <summary>
        /// Starts as null, so reading Id before a parent is assigned throws a
        /// NullReferenceException.
        /// </summary>
        private Domain.Sqlite.StarterBrief _parentStarterBrief = null;
        private int _imageCount;

        private Command _addImageCommand;
        private Command _attachImageCommand;
        private Command _deleteImageCommand; 

        private List<FeatureImage> _myFeatureImages;

        private IStarterBriefController _sbController;

        public StarterBriefImageListViewModel(INavigation nav)
        {
            _navigation = nav;
            _sbController = StartUp.ServiceProvider.GetService<IStarterBriefController>();
        }

        #region prop
        public int ImageCount
        {
            get => _imageCount;
            set
            {
                _imageCount = value;
                OnPropertyChanged(nameof(ImageCount));
            }
        }

        public List<FeatureImage> MyFeatureImages
        {
            get => _myFeatureImages;
            set
            {
                _myFeatureImages = value;
                OnPropertyChanged(nameof(MyFeatureImages));
            }
        }

        public Domain.Sqlite.StarterBrief ParentStarterBrief
        {
            get => _parentStarterBrief;
            set
            {
                _parentStarterBrief = value;
                OnPropertyChanged(nameof(ParentStarterBrief));
            }
        }
        #endregion

        #region command
        /// <summary>
        /// Each command is created on first access and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public Command AddImage => _addImageCommand ?? (_addImageCommand = new Command(AddFeatureImage));
        public Command AttachImage => _attachImageCommand ?? (_attachImageCommand = new Command(AttachFeatureImage));
        /// <summary>
        /// The generic command passes the binding's CommandParameter as the image to delete.
        /// </summary>
        public Command DeleteImage => _deleteImageCommand ?? (_deleteImageCommand = new Command<FeatureImage>(DeleteFeatureImage));
        #endregion

        #region method
        public async Task PopulateFeatureImageList()
        {
            List<FeatureImage> images = await _sbController.GetAllFeatureImagesPerSb(ParentStarterBrief.Id);

            // When the controller returns null, the previous list and count stay as they were.
            if (images != null)
            {
                ImageCount = images.Count;
                MyFeatureImages = images;
            }
        }

        /// <summary>
        /// Not wired to a command, so callers pass an existing image; the drawing page gets both
        /// its stored bytes and the item itself, and it is pushed without animation.
        /// </summary>
        public async void EditFeatureImage(FeatureImage item)
        {
            var imageDrawerPage = new NavigationPage(new FeatureImageDrawingPage(item.Data, item));

            await _navigation.PushModalAsync(imageDrawerPage, false);
        }

        private async void AddFeatureImage()
        {
            // The image is tied to the parent before any permission check, and Data stays unset
            // until the camera returns.
            var fi = new FeatureImage()
            {
                ParentId = ParentStarterBrief.Id
            };

            try
            {
                // The status is checked first, so a request prompt appears only when access is not
                // already granted.
                PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();

                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.Camera>();
                }

                if (status == PermissionStatus.Granted)
                {
                    fi.Data = await FireUpCamera();
                    // An empty array means the camera was cancelled or is missing, so no drawing page opens.
                    if (fi.Data.Length == 0)
                        return;

                    // Open drawing page
                    var drawerPage = new NavigationPage(new FeatureImageDrawingPage(fi.Data, fi));

                    await _navigation.PushModalAsync(drawerPage);
                    
                }
                else if (status == PermissionStatus.Denied)
                {
                    // Only an explicit denial shows this alert; other statuses that are not
                    // granted end the method silently.
                    await App.UserDialogs.AlertAsync("Can not continue, try again.", "Camera Permission Denied", Resx.AppResources.TxtOk);
                    return;
                }
            }
            catch (Exception e)
            {
                // Any exception from the permission calls, the camera or navigation is tracked
                // here and not rethrown, so it never leaves this async void method.
                Error.Track(e);
            }
        }

        private async Task<byte[]> FireUpCamera()
        {
            // The media plugin must be initialised before its availability flags are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await App.UserDialogs.AlertAsync("No Camera", ":( No camera avaialble.", "OK");
                // An empty array is the "no photo" signal that AddFeatureImage checks through
                // Length.
                return new byte[0];
            }
            

            // The file name is the local time to the second plus ".jpg". The camera photo is
            // medium size, while photos picked from the library are small.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                AllowCropping = true,
                Directory = "SELMENEX",
                Name = DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg",
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30,
                DefaultCamera = CameraDevice.Rear
            });

            // The result is null when no photo was taken, for example when the user cancels the
            // camera.
            if (file == null)
            {
                return new byte[0];
            }
            // The using declaration disposes the stream when the method returns. The media file is
            // disposed explicitly after its bytes are copied.
            using var fileStream = file.GetStream();
            var retval = ImageToByteArray(fileStream);
            file.Dispose();
            return retval;
        }

        /// <summary>
        /// Copies from the stream's current position to its end, and ToArray returns an array sized
        /// to the bytes written.
        /// </summary>
        private static byte[] ImageToByteArray(Stream input)
        {
            using var ms = new MemoryStream();

            input.CopyTo(ms);

            return ms.ToArray();
        }

        private async void AttachFeatureImage()
        {
            PermissionStatus storageStatus;

            // iOS needs the Photos permission, and every other platform uses StorageRead.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                storageStatus = await Permissions.CheckStatusAsync<Permissions.Photos>();
            }
            else
            {
                storageStatus = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            }


            if (storageStatus != PermissionStatus.Granted)
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    storageStatus = await Permissions.RequestAsync<Permissions.Photos>();
                }
                else
                {
                    storageStatus = await Permissions.RequestAsync<Permissions.StorageRead>();
                }
            }

            if (storageStatus == PermissionStatus.Granted)
            {
                // When picking is not supported, an alert is shown and nothing opens.
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await App.UserDialogs.AlertAsync("Storage Access Not Supported", ":( Permission not granted.", Resx.AppResources.TxtOk);
                    return;
                }

                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { CompressionQuality = 30, PhotoSize = PhotoSize.Small });

                if (file == null)
                {
                    return;
                }

                using var stream = file.GetStream();
                file.Dispose();

                // The new image carries only ParentId; its bytes are copied from the picked file's
                // stream into the drawing page.
                var drawerPage = new NavigationPage(new FeatureImageDrawingPage(ImageToByteArray(stream), new FeatureImage() { ParentId = ParentStarterBrief.Id }));

                // This path pushes onto the application's main page navigation rather than the
                // injected one, without animation.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(drawerPage, false);

            }
            else if (storageStatus != PermissionStatus.Unknown)
            {
                // An Unknown status gets no alert; any other status that is not granted does.
                await App.UserDialogs.AlertAsync("Can not continue, try again.", "Storage Permission Denied", Resx.AppResources.TxtOk);
            }
        }

        private async void DeleteFeatureImage(FeatureImage item)
        {
            await _sbController.Delete(item);

            // Reloading after the delete refreshes both the list and ImageCount.
            await PopulateFeatureImageList();
        }
        #endregion
    }
}
