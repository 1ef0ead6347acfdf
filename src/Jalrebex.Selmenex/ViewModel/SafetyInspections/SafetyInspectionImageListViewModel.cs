/*
 * Backs a screen listing the images attached to one safety inspection. It loads them through the
 * safety-inspection controller into ImageCount and MyFeatureImages, and it offers commands to add
 * a photo from the camera, attach one from the gallery, or delete one. Adding and attaching both
 * read the photo into bytes and open FeatureImageDrawingPage modally with a new FeatureImage
 * carrying the parent inspection's id. ParentSafetyInspection must be set before
 * PopulateFeatureImageList or the add and attach commands run, because they dereference it with
 * the null-forgiving operator.
 */
#nullable enable
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.SafetyInspections;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.SafetyInspections
{
    public class SafetyInspectionImageListViewModel : BaseViewModel
    {
        private INavigation _navigation;

        private SafetyInspection? _parentSafetyInspection;
        private int _imageCount;
        private Command? _addImageCommand;
        private Command? _attachImageCommand;
        private Command? _deleteImageCommand;

        private List<FeatureImage>? _myFeatureImages;
        private readonly ISafetyInspectionController _siController;

        public SafetyInspectionImageListViewModel(INavigation nav)
        {
            _navigation = nav;
            // The controller is resolved once, at construction, from the static provider, so that
            // provider must already be built when the view model is created.
            _siController = StartUp.ServiceProvider.GetService<ISafetyInspectionController>();
        }

        public int ImageCount
        {
            get
            {
                return _imageCount;
            }

            set
            {
                _imageCount = value;
                OnPropertyChanged(nameof(ImageCount));
            }
        }

        public List<FeatureImage>? MyFeatureImages
        {
            get
            {
                return _myFeatureImages;
            }

            set
            {
                _myFeatureImages = value;
                OnPropertyChanged(nameof(MyFeatureImages));
            }
        }

        public SafetyInspection? ParentSafetyInspection
        {
            get
            {
                return _parentSafetyInspection;
            }

            set
            {
                _parentSafetyInspection = value;
                OnPropertyChanged(nameof(ParentSafetyInspection));
            }
        }

        public Command AddImage
        {
            // The command is created on first read and then cached, so every binding gets the same
            // instance.
            get { return _addImageCommand ??= new Command(AddFeatureImage); }
        }

        public Command AttachImage
        {
            get { return _attachImageCommand ??= new Command(AttachFeatureImage); }
        }

        public Command DeleteImage
        {
            // The command parameter supplied by the binding is the FeatureImage handed to
            // DeleteFeatureImage.
            get { return _deleteImageCommand ??= new Command<FeatureImage>(DeleteFeatureImage); }
        }

        [SuppressMessage("Major Bug", "S3168:\"async\" methods should not return \"void\"", Justification = "When used with Navigation service a non-awaited async task interferes.")]
        public async void EditFeatureImage(FeatureImage item)
        {
            // Data is assumed non-null. The page opens without animation and works on the existing
            // item rather than a copy.
            var modalPage = new NavigationPage(new FeatureImageDrawingPage(item.Data!, item));
            await _navigation.PushModalAsync(modalPage, false);
        }

        public async Task PopulateFeatureImageList()
        {
            // If the controller returns null, both properties keep their previous values instead
            // of being cleared.
            var featureImageList = await _siController.GetImagesById(ParentSafetyInspection!.SafetyInspectionId);
            if (featureImageList != null)
            {
                // The count is set before the list, so each raises its own change notification in
                // that order.
                ImageCount = featureImageList.Count;
                MyFeatureImages = featureImageList;
            }
        }

        [SuppressMessage("Major Bug", "S3168:\"async\" methods should not return \"void\"", Justification = "When used with Navigation service a non-awaited async task interferes.")]
        private async void AddFeatureImage()
        {
            // The new image is tied to the parent inspection before any photo exists. The drawing
            // page receives this object together with the bytes.
            var img = new FeatureImage
            {
                ParentId = ParentSafetyInspection!.SafetyInspectionId
            };

            try
            {
                // The permission is requested only when the check does not already report Granted,
                // so a granted permission never prompts again.
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.Camera>();
                }

                if (status == PermissionStatus.Granted)
                {
                    // FireUpCamera returns an empty array, not null, both when no camera is
                    // available and when capture is cancelled.
                    img.Data = await FireUpCamera();
                    // An empty array means the camera was cancelled or is missing, so no drawing page opens.
                    if (img.Data!.Length == 0)
                        return;
                    var modalPage = new NavigationPage(new FeatureImageDrawingPage(img.Data!, img));
                    await _navigation.PushModalAsync(modalPage);                                
                }
                else if (status == PermissionStatus.Denied)
                {
                    await App.UserDialogs.AlertAsync("Can not continue, try again.", "Camera Permission Denied", AppResources.TxtOk);
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in permissions, capture or navigation is tracked and swallowed.
                // Because the method is async void, an escaping exception would have no awaiting
                // caller to receive it.
                Error.Track(ex);
            }
        }

        private async Task<byte[]?> FireUpCamera()
        {
            // Initialize has to finish before the availability flags below are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await App.UserDialogs.AlertAsync("No Camera", ":( No camera avaialble.", "OK");
                // An empty array stands for no photo.
                return new byte[0];
            }
            // The photo is taken with the rear camera at medium size and quality 30, with cropping
            // allowed. It is stored under a fixed directory with a name built from the local time,
            // formatted yyyyMMdd_HHmmss.
            var storeCameraMediaOptions = new StoreCameraMediaOptions
            {
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30,
                DefaultCamera = CameraDevice.Rear,
                AllowCropping = true,
                Directory = "SELMENEX",
                Name = $"{DateTime.Now:yyyyMMdd_HHmmss}.jpg"
            };

            var result = await CrossMedia.Current.TakePhotoAsync(storeCameraMediaOptions);

            if (result == null)
            {
                return new byte[0];
            }
            // The bytes are copied out before the media file is disposed. The stream itself is
            // disposed when the method returns.
            using var resultStream = result.GetStream();
            var imageData = ImageToByteArray(resultStream);
            result.Dispose();
            return imageData;
        }

        /// <summary>
        /// Copies everything from the stream's current position into memory. The input must not be
        /// null, and the result is a new array, which is empty for an empty stream.
        /// </summary>
        private static byte[]? ImageToByteArray(System.IO.Stream? input)
        {
            using var ms = new System.IO.MemoryStream();
            input!.CopyTo(ms);
            return ms.ToArray();
        }

        [SuppressMessage("Major Bug", "S3168:\"async\" methods should not return \"void\"", Justification = "When used with Navigation service a non-awaited async task interferes.")]
        private async void AttachFeatureImage()
        {
            // iOS checks the Photos permission and other platforms check StorageRead. The same
            // split is repeated for the request below.
            PermissionStatus status = default;

            if (DeviceInfo.Platform == DevicePlatform.iOS)
                status = await Permissions.CheckStatusAsync<Permissions.Photos>();
            else
                status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();

            if (status != PermissionStatus.Granted)
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    status = await Permissions.RequestAsync<Permissions.Photos>();
                else
                    status = await Permissions.RequestAsync<Permissions.StorageRead>();
            }

            if (status == PermissionStatus.Granted)
            {
                // Pick support is checked only after permission is granted.
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await App.UserDialogs.AlertAsync("Storage Access Not Supported", ":( Permission not granted.", AppResources.TxtOk);
                    return;
                }

                // Picked photos are reduced to the small size at quality 30, which is smaller than
                // the medium size used for camera shots.
                var mediaOptions = new PickMediaOptions() { CompressionQuality = 30, PhotoSize = PhotoSize.Small };

                var selectedImageFile = await CrossMedia.Current.PickPhotoAsync(mediaOptions);

                if (selectedImageFile == null)
                {
                    return;
                }

                using var stream = selectedImageFile.GetStream();
                selectedImageFile.Dispose();
                // Unlike the camera path, there is no empty-bytes check here. The new FeatureImage
                // gets the parent id inline.
                var modalPage = new NavigationPage(new FeatureImageDrawingPage(ImageToByteArray(stream)!, new FeatureImage() { ParentId = ParentSafetyInspection!.SafetyInspectionId }));
                // This pushes on the application's main page navigation rather than the injected
                // _navigation, again without animation.
                await Xamarin.Forms.Application.Current!.MainPage!.Navigation.PushModalAsync(modalPage, false);
            }
            else if (status != PermissionStatus.Unknown)
            {
                await App.UserDialogs.AlertAsync("Can not continue, try again.", "Storage Permission Denied", AppResources.TxtOk);
            }
        }

        [SuppressMessage("Major Bug", "S3168:\"async\" methods should not return \"void\"", Justification = "Event handler.")]
        private async void DeleteFeatureImage(FeatureImage item)
        {
            // The delete is awaited before the reload, so the refreshed list and count no longer
            // include the removed item.
            await _siController.Delete(item);
            await PopulateFeatureImageList();
        }
    }
}
