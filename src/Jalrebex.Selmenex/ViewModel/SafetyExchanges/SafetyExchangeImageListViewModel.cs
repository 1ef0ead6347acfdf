/*
 * Backs a page listing the images attached to one safety exchange, loading them through the safety
 * exchange controller and letting the user take, pick, edit or delete them. New images come from
 * the camera or the photo library after a runtime permission check. They are read fully into a
 * byte array and handed, with a fresh record carrying the parent's id, to a modal drawing page
 * pushed on the injected navigation. ParentSafetyExchange must be set before any load, add or
 * attach, since each of them reads its SafetyExchangeId. Deleting goes through the controller and
 * then reloads the list, which also refreshes ImageCount.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.SafetyExchanges;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Jalrebex.Selmenex.View;

namespace Jalrebex.Selmenex.ViewModel.SafetyExchanges
{
    public class SafetyExchangeImageListViewModel : BaseViewModel
    {
        /// <summary>
        /// Navigation stack of the hosting page; every drawing page opened here is pushed modally
        /// onto it.
        /// </summary>
        private INavigation _navigation;
        private Command _addImageCommand;
        private Command _attachImageCommand;
        private Command _deleteImageCommand;
        /// <summary>
        /// Mirrors the size of the loaded list for binding; it is only set inside
        /// PopulateFeatureImageList.
        /// </summary>
        private int _imageCount;
        private List<FeatureImage> _myFeatureImages;
        private SafetyExchange _parentSafetyExchange;

        /// <summary>
        /// Resolved from the static StartUp service provider at construction and used for loading
        /// and deleting images.
        /// </summary>
        private readonly ISafetyExchangeController _seController;

        public SafetyExchangeImageListViewModel(INavigation nav)
        {
            _navigation = nav;
            _seController = StartUp.ServiceProvider.GetService<ISafetyExchangeController>();
        }

        public SafetyExchange ParentSafetyExchange
        {
            get => _parentSafetyExchange;
            set
            {
                _parentSafetyExchange = value;
                OnPropertyChanged(nameof(ParentSafetyExchange));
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

        public int ImageCount
        {
            get => _imageCount;
            set
            {
                _imageCount = value;
                OnPropertyChanged(nameof(ImageCount));
            }
        }

        /// <summary>
        /// AddImage leads to the camera path and AttachImage to the photo library path; both end in
        /// the drawing page.
        /// </summary>
        public Command AddImage => _addImageCommand ?? new Command(AddFeatureImage);
        public Command AttachImage => _attachImageCommand ?? new Command(AttachFeatureImage);

        /// <summary>
        /// Generic command, so the view must pass the FeatureImage to delete as the command
        /// parameter.
        /// </summary>
        public Command DeleteImage =>
            _deleteImageCommand ?? new Command<FeatureImage>(DeleteFeatureImage);

        /// <summary>
        /// Queries by the parent's SafetyExchangeId. A null result leaves both the list and the
        /// count as they were, so an earlier list stays shown.
        /// </summary>
        public async Task PopulateFeatureImageList()
        {
            var imageList =
                await _seController.GetAllFeatureImagesBySE(ParentSafetyExchange.SafetyExchangeId);
            if (imageList != null)
            {
                MyFeatureImages = imageList;
                ImageCount = _myFeatureImages.Count;
            }
        }

        /// <summary>
        /// Reopens the drawing page on the stored bytes and the existing record, without the push
        /// animation.
        /// </summary>
        public async void EditFeatureImage(FeatureImage item)
        {
            var page = new NavigationPage(new FeatureImageDrawingPage(item.Data, item));
            await _navigation.PushModalAsync(page, false);
        }

        private async void AddFeatureImage()
        {
            var img = new FeatureImage
            {
                ParentId = ParentSafetyExchange.SafetyExchangeId
            };
            try
            {
                // Asks for camera permission only when the check did not already return Granted;
                // the final status decides which branch runs below.
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                if (status != PermissionStatus.Granted)
                    status = await Permissions.RequestAsync<Permissions.Camera>();
                if (status == PermissionStatus.Granted)
                {
                    img.Data = await FireUpCamera();
                    // An empty array means the camera was cancelled or is missing, so no drawing page opens.
                    if (img.Data.Length == 0)
                        return;
                    var page = new NavigationPage(new FeatureImageDrawingPage(img.Data,
                        new FeatureImage { ParentId = ParentSafetyExchange.SafetyExchangeId }));
                    await _navigation.PushModalAsync(page);
                }
                else if (status == PermissionStatus.Denied)
                {
                    // Only an explicit denial gets an alert; any other non-granted status ends
                    // without a message.
                    await App.UserDialogs.AlertAsync("Can not continue, try again.",
                        "Camera Permission Denied", AppResources.TxtOk);
                }
            }
            catch (Exception ex)
            {
                // Failures from permissions, camera or navigation are sent to analytics instead of
                // escaping this async void handler.
                Error.Track(ex);
            }
        }

        private async void AttachFeatureImage()
        {
            // iOS checks the Photos permission and other platforms check StorageRead; the request
            // below uses the same split.
            var status = PermissionStatus.Unknown;
            if (DeviceInfo.Platform == DevicePlatform.iOS)
                status = await Permissions.CheckStatusAsync<Permissions.Photos>();
            else
                status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            // The request is only made when the check did not already return Granted.
            if (status != PermissionStatus.Granted)
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    status = await Permissions.RequestAsync<Permissions.Photos>();
                else
                    status = await Permissions.RequestAsync<Permissions.StorageRead>();

            if (status == PermissionStatus.Granted)
            {
                // Checks that picking is supported before calling the picker; on unsupported
                // devices the user sees an alert and nothing opens.
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await App.UserDialogs.AlertAsync("Storage Access Not Supported", ":( Permission not granted.",
                        AppResources.TxtOk);
                    return;
                }

                // Asks for a small picture at compression quality 30 on the plugin's 0 to 100
                // scale.
                var photo = await CrossMedia.Current.PickPhotoAsync(
                    new PickMediaOptions
                    {
                        CompressionQuality = 30,
                        PhotoSize = PhotoSize.Small
                    });

                // Null means the picker was closed without a choice, so no page opens.
                if (photo == null)
                    return;

                using var stream = photo.GetStream();

                photo.Dispose();
                // The stream is read to its end into a new array before the drawing page is built.
                var page = new NavigationPage(new FeatureImageDrawingPage(ImageToByteArray(stream),
                    new FeatureImage { ParentId = ParentSafetyExchange.SafetyExchangeId }));
                await _navigation.PushModalAsync(page, false);
            }
            else if (status != PermissionStatus.Unknown)
            {
                // Unknown stays silent; any other non-granted status shows the denial alert.
                await App.UserDialogs.AlertAsync("Can not continue, try again.",
                    "Storage Permission Denied", AppResources.TxtOk);
            }
        }

        /// <summary>
        /// Returns the bytes of a new photo. It returns an empty array when no camera is usable or
        /// the user cancels, and AddFeatureImage treats that as a reason to stop.
        /// </summary>
        private async Task<byte[]> FireUpCamera()
        {
            // Awaited first so that the availability flags below are read after the plugin has
            // been set up.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await App.UserDialogs.AlertAsync("No Camera", ":( No camera available.", AppResources.TxtOk);
                return new byte[0];
            }

            // Names the file from the local capture time to the second, with a .jpg suffix, in a
            // folder named SELMENEX. The photo is medium size at quality 30, cropping is allowed,
            // and the rear camera is the default.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    AllowCropping = true,
                    Directory = "SELMENEX",
                    Name = DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg",
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 30,
                    DefaultCamera = CameraDevice.Rear
                });

            // Null when the user backs out of the camera without taking a picture.
            if (file == null)
                return new byte[0];

            using var fileStream = file.GetStream();
            var imageBytes = ImageToByteArray(fileStream);
            file.Dispose();
            return imageBytes;
        }

        /// <summary>
        /// Copies from the stream's current position to its end into memory and returns that copy;
        /// an empty stream yields an empty array.
        /// </summary>
        private static byte[] ImageToByteArray(Stream input)
        {
            using (var ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reloads after the delete so that the list and ImageCount match what the controller now
        /// holds.
        /// </summary>
        private async void DeleteFeatureImage(FeatureImage item)
        {
            await _seController.Delete(item);
            await PopulateFeatureImageList();
        }
    }
}
