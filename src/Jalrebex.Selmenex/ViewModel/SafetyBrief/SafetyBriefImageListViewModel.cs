/*
 * Manages the images attached to one safety brief. It loads them by the brief's Id, deletes one
 * and reloads, and opens existing images for editing. New images come from the camera or the photo
 * library after a permission check and are turned into a byte array. The bytes and a FeatureImage
 * tied to the brief's Id are then handed to FeatureImageDrawingPage, shown modally. This class
 * does not store new images itself; it only lists and deletes them through the controller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.SafetyBrief;
using Jalrebex.Selmenex.ViewModel.SafetyBrief;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.SafetyBrief
{
    /// <summary>
    /// Lists, adds, annotates and deletes images belonging to ParentSafetyBrief, which must be set
    /// before any command runs.
    /// </summary>
    public class SafetyBriefImageListViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;
        private Domain.Sqlite.SafetyBrief _parentSafetyBrief;
        private int _imageCount;
        private Command _addImageCommand;
        private Command _attachImageCommand;
        /// <summary>
        /// Holds the rows from the last successful load and stays null until
        /// PopulateFeatureImageList gets a result.
        /// </summary>
        private List<FeatureImage> _myFeatureImages;
        private Command _deleteImageCommand;

        private readonly ISafetyBriefController _sbController;

        /// <summary>
        /// Needs only the navigation stack and the safety brief controller; ParentSafetyBrief is
        /// assigned later by the opening page.
        /// </summary>
        public SafetyBriefImageListViewModel(INavigation nav)
        {
            _navigation = nav;
            _sbController = StartUp.ServiceProvider.GetService<ISafetyBriefController>();

        }

        public int ImageCount
        {
            get => _imageCount;
            set
            {
                _imageCount = value;
                OnPropertyChanged("ImageCount");
            }
        }

        public List<FeatureImage> MyFeatureImages
        {
            get => _myFeatureImages;
            set
            {
                _myFeatureImages = value;
                OnPropertyChanged("MyFeatureImages");
            }
        }

        public Domain.Sqlite.SafetyBrief ParentSafetyBrief
        {
            get => _parentSafetyBrief;
            set
            {
                _parentSafetyBrief = value;
                OnPropertyChanged("ParentSafetyBrief");
            }
        }

        public Command AddImage
        {
            get { return _addImageCommand ?? (_addImageCommand = new Command(AddFeatureImage)); }
        }

        public Command AttachImage
        {
            get { return _attachImageCommand ?? (_attachImageCommand = new Command(AttachFeatureImage)); }
        }

        public Command DeleteImage
        {
            // This is a typed command, so the binding must pass the FeatureImage to delete as its
            // parameter.
            get { return _deleteImageCommand ?? (_deleteImageCommand = new Command<FeatureImage>(DeleteFeatureImage)); }
        }

        /// <summary>
        /// A null result leaves the previous list and count unchanged.
        /// </summary>
        public async Task PopulateFeatureImageList()
        {

            // Queries by the parent brief's Id. ImageCount is set from the same result, so it
            // matches the list.
            var images = await _sbController.GetAllFeatureImagesPerSb(ParentSafetyBrief.Id);

            if (images != null)
            {
                ImageCount = images.Count;
                MyFeatureImages = images;
            }
        }

        public async void EditFeatureImage(FeatureImage item)
        {
            // The existing bytes and row go to the drawing page together, and the page is pushed
            // without animation.
            var navPage = new NavigationPage(new FeatureImageDrawingPage(item.Data, item));
            await _navigation.PushModalAsync(navPage, false);
        }


        /// <summary>
        /// Camera permission is requested only when not already granted; Unknown or Restricted
        /// falls through without a message.
        /// </summary>
        private async void AddFeatureImage()
        {
            // The row is linked to the brief before capture; Data is filled in once a photo
            // exists.
            var img = new FeatureImage() { ParentId = ParentSafetyBrief.Id };
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();

                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.Camera>();
                }

                if (status == PermissionStatus.Granted)
                {
                    // FireUpCamera returns an empty array rather than null when no camera exists
                    // or the capture is cancelled.
                    img.Data = await FireUpCamera();
                    // An empty array means the camera was cancelled or is missing, so no drawing page opens.
                    if (img.Data.Length == 0)
                        return;
                    var navPage = new NavigationPage(new FeatureImageDrawingPage(img.Data, img));

                    await _navigation.PushModalAsync(navPage);
                    return;

                }

                if (status == PermissionStatus.Denied)
                {
                    await App.UserDialogs.AlertAsync("Can not continue, try again.",
                        "Camera Permission Denied",
                        AppResources.TxtOk);
                    return;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the permission check, the camera or the navigation are tracked
                // and not rethrown.
                Error.Track(e);
            }
        }

        async Task<byte[]> FireUpCamera()
        {
            // The media plugin is initialized before its camera capabilities are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable
                || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await App.UserDialogs.AlertAsync("No Camera", ":( No camera avaialble.", "OK");
                return new byte[] { };
            }

            // Captures with the rear camera, cropping allowed, medium size and quality 30. The
            // file is named from the capture time to the second, in the SELMENEX directory.
            var options = new StoreCameraMediaOptions()
            {
                AllowCropping = true,
                Directory = "SELMENEX",
                Name = $"{DateTime.Now:yyyyMMdd_HHmmss}.jpg",
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30,
                DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear
            };

            var imageFile = await CrossMedia.Current.TakePhotoAsync(options);



            // A cancelled capture returns null, which is turned into the empty-array result.
            if (imageFile == null) return new byte[]{};

            using var imageFileStream = imageFile.GetStream();
            var data = ImageToByteArray(imageFileStream);

            // The bytes are copied out before the media file is disposed.
            imageFile.Dispose();


            return data;


        }

        /// <summary>
        /// Media file to byte array. 
        /// Seen at https://forums.xamarin.com/discussion/94950/xamarin-forms-and-plugin-media-equivalent-of-choosephotostreamasync
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static byte[] ImageToByteArray(Stream input)
        {
            // Copies from the stream's current position to its end into memory and returns a new
            // array of those bytes.
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }


        /// <summary>
        /// Uses the Photos permission on iOS and StorageRead elsewhere, and requests it only when
        /// it is not already granted.
        /// </summary>
        private async void AttachFeatureImage()
        {
            var status = PermissionStatus.Unknown;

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
                    await App.UserDialogs.AlertAsync("Storage Access Not Supported", ":( Permission not granted.",
                        AppResources.TxtOk);
                    return;
                }

                // Picked photos use a Small size, while camera photos use Medium; both use quality
                // 30.
                var imageFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
                {
                    CompressionQuality = 30,
                    PhotoSize = PhotoSize.Small,

                });

                if (imageFile == null)
                {
                    // Cancelling the picker opens no page.
                    return;
                }

                // The stream is taken before the file is disposed and read only afterwards, when
                // the page is built.
                using var attachedImage = imageFile.GetStream();
                imageFile.Dispose();

                // A new row is linked to the brief's Id, as in AddFeatureImage.
                var navPage = new NavigationPage(new FeatureImageDrawingPage(ImageToByteArray(attachedImage), new FeatureImage() { ParentId = ParentSafetyBrief.Id }));


                // Pushed on the app's main page navigation rather than the injected one, unlike
                // AddFeatureImage.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(navPage, false);

                return;

            }

            // Unknown ends quietly; any other status that is not granted shows the denied alert.
            if (status != PermissionStatus.Unknown)
            {
                await App.UserDialogs.AlertAsync("Can not continue, try again.",
                    "Storage Permission Denied",
                    AppResources.TxtOk);
                return;
            }

        }

        /// <summary>
        /// Reloads the list after deleting so ImageCount and MyFeatureImages match storage.
        /// </summary>
        private async void DeleteFeatureImage(FeatureImage item)
        {
            // Deletes the row, then reloads the list.
            await _sbController.Delete(item);
            await PopulateFeatureImageList();
        }

    }
}
