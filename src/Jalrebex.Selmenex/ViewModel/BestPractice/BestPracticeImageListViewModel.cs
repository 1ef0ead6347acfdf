/*
 * Manages the images attached to one best practice. PopulateFeatureImageList loads them by the
 * parent's BestPracticeId into MyFeatureImages and ImageCount, and the delete command removes one
 * image and reloads. The add and attach commands get image bytes from the camera or the photo
 * library after a permission check. They then open FeatureImageDrawingPage modally with those
 * bytes and a new FeatureImage tied to the parent. ParentBestPractice must be set before loading,
 * adding or attaching, since those read its BestPracticeId.
 */
using Acr.UserDialogs;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.BestPractice
{
    public class BestPracticeImageListViewModel : BaseViewModel
    {
        private INavigation _navigation;
        private Domain.Sqlite.BestPractice _parentBestPractice;
        private int _imageCount;

        private Command _addImageCommand;
        private Command _attachImageCommand;
        private Command _deleteImageCommand;
        private List<FeatureImage> _myFeatureImages;
        private IBestPracticeController _bpController;

        public BestPracticeImageListViewModel(INavigation nav)
        {
            _navigation = nav;
            _bpController = StartUp.ServiceProvider.GetService<IBestPracticeController>();
        }

        public int ImageCount
        {
            get { return _imageCount; }
            set
            {
                _imageCount = value;
                OnPropertyChanged("ImageCount");
            }
        }

        public List<FeatureImage> MyFeatureImages
        {
            get { return _myFeatureImages; }
            set
            {
                _myFeatureImages = value;
                OnPropertyChanged("MyFeatureImages");
            }
        }

        public Domain.Sqlite.BestPractice ParentBestPractice
        {
            get { return _parentBestPractice; }
            set
            {
                _parentBestPractice = value;
                OnPropertyChanged("ParentBestPractice");
            }
        }

        public Command AddImage
        {
            get { return _addImageCommand ?? (_addImageCommand = new Command(AddFeatureImage)); }
        }

        public Command AttachImage { get { return _attachImageCommand ?? (_attachImageCommand = new Command(AttachFeatureImage)); } }

        public Command DeleteImage { get { return _deleteImageCommand ?? (_deleteImageCommand = new Command<FeatureImage>(DeleteFeatureImage)); } }

        public async Task PopulateFeatureImageList()
        {
            var imgs = await _bpController.GetAllFeatureImagesPerBP(ParentBestPractice.BestPracticeId);
            // A null result keeps the previous list and count.
            if (imgs != null)
            {
                this.ImageCount = imgs.Count;
                this.MyFeatureImages = imgs;
            }

        }

        /// <summary>
        /// Reopens the drawing page modally, without animation, on an existing image's bytes and
        /// entity.
        /// </summary>
        public async void EditFeatureImage(FeatureImage item)
        {
            var page = new NavigationPage(new View.BestPractice.FeatureImageDrawingPage(item.Data, item));
            await _navigation.PushModalAsync(page, false);

        }

        private async void AddFeatureImage()
        {
            // The image entity is created up front with the parent id and is handed on only if a
            // photo is taken.
            var img = new FeatureImage { ParentId = ParentBestPractice.BestPracticeId };

            try
            {
                var cameraStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
                // Permission is requested only when it is not already granted. A status other than
                // Granted or Denied after the request ends silently.
                if (cameraStatus != PermissionStatus.Granted)
                    cameraStatus = await Permissions.RequestAsync<Permissions.Camera>();

                if (cameraStatus == PermissionStatus.Granted)
                {
                    img.Data = await FireUpCamera();
                    // An empty array means the camera was cancelled or is missing, so no drawing page opens.
                    if (img.Data.Length == 0)
                        return;
                    var imgDraw = new NavigationPage(new View.BestPractice.FeatureImageDrawingPage(img.Data, img));
                    await _navigation.PushModalAsync(imgDraw);
                }
                else if (cameraStatus == PermissionStatus.Denied)
                {
                    await App.UserDialogs.AlertAsync("Can not continue, try again.", "Camera Permission Denied", AppResources.TxtOk);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from permissions, camera or navigation are tracked and not rethrown,
                // leaving the list unchanged.
                AppCentreAnalytics.Error.Track(ex);
            }
        }

        private async Task<byte[]> FireUpCamera()
        {
            // Initialize is awaited before the availability flags are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await App.UserDialogs.AlertAsync("No Camera", ":( No camera avaialble.", "OK");
                // Both a missing camera and a cancelled capture return an empty array, which the
                // caller treats as nothing to draw.
                return new byte[] { };
            }
            // Quality 30 of 100 at Medium size, with cropping allowed, saved under the "SELMENEX"
            // directory.
            var fileOptions = new StoreCameraMediaOptions
            {
                AllowCropping = true,
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30,
                DefaultCamera = CameraDevice.Rear,
                Directory = "SELMENEX",
                Name = $"{DateTime.Now:yyyyMMdd_HHmmss}.jpg"
            };



            var file = await CrossMedia.Current.TakePhotoAsync(fileOptions);

            if (file == null)
                return new byte[] { };


            // The photo is copied fully into memory so the drawing page works from bytes, and the
            // media file is disposed after the copy.
            using var fileStream = file.GetStream();
            var img = ImageToByteArray(fileStream);
            file.Dispose();
            return img;
        }


        /// <summary>
        /// Copies from the stream's current position to its end. For example, a 200 KB photo stream
        /// at position 0 gives a 200 KB array.
        /// </summary>
        private static byte[] ImageToByteArray(Stream input)
        {
            using (var memoryStream = new MemoryStream())
            {
                input.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        private async void AttachFeatureImage()
        {
            PermissionStatus status = PermissionStatus.Unknown;
            // iOS checks the Photos permission and other platforms check StorageRead. The request
            // step below uses the same split.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                status = await Permissions.CheckStatusAsync<Permissions.Photos>();
            }
            else
            {
                status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            }
            if (status != PermissionStatus.Granted)
            {

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    status = await Permissions.RequestAsync<Permissions.Photos>();
                }
                else
                {
                    status = await Permissions.RequestAsync<Permissions.StorageRead>();
                }
            }
            if (status == PermissionStatus.Granted)
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await App.UserDialogs.AlertAsync("Storage Access Not Supported", ":( Permission not granted.", AppResources.TxtOk);
                    return;
                }
                // Picked photos use the same quality of 30 as the camera, but at Small size
                // instead of Medium.
                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { CompressionQuality = 30, PhotoSize = PhotoSize.Small });

                // A null file means the user cancelled picking.
                if (file == null)
                    return;


                using var input = file.GetStream();
                file.Dispose();

                var drawView = new NavigationPage(new View.BestPractice.FeatureImageDrawingPage
                    (ImageToByteArray(input), new FeatureImage { ParentId = ParentBestPractice.BestPracticeId }));

                // Pushed on the application's main page navigation rather than the injected one,
                // without animation.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(drawView, false);
            }
            else if (status != PermissionStatus.Unknown)
            {
                // An Unknown status ends without an alert; any other status that is not granted
                // shows the denial message.
                await App.UserDialogs.AlertAsync("Can not continue, try again.", "Storage Permission Denied", AppResources.TxtOk);
            }
        }



        private async void DeleteFeatureImage(FeatureImage item)
        {
            // The list is reloaded after the delete so ImageCount and MyFeatureImages match what
            // remains in storage.
            await _bpController.Delete(item);
            await PopulateFeatureImageList();
        }

    }

}
