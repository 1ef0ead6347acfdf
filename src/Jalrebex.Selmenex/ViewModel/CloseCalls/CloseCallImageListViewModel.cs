/*
 * Manages the photos attached to one close call: it loads them through the close-call controller
 * and lets the user take a new photo with the camera or pick one from the device, after checking
 * the needed permission. A captured or picked image is read into a byte array and handed to a
 * modal DrawingPage together with a new HazardImage tagged with the parent's CloseCallId.
 * ParentCloseCall must be set before any list load, capture or pick, because each of those paths
 * reads its CloseCallId. Deleting an image goes through the controller and then reloads the list,
 * which also refreshes ImageCount.
 */
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace Jalrebex.Selmenex.ViewModel.CloseCalls;


public class CloseCallImageListViewModel : BaseViewModel
{
    INavigation _navigation;
    List<HazardImage> _myHazardImages;
    public List<HazardImage>? MyHazardImages
    {
        get
        {
            return _myHazardImages;
        }

        set
        {
            _myHazardImages = value;
            OnPropertyChanged("MyHazardImages");
        }
    }

    CloseCall? _parentCloseCall;
    public CloseCall? ParentCloseCall
    {
        get
        {
            return _parentCloseCall;
        }

        set
        {
            _parentCloseCall = value;
            OnPropertyChanged("ParentCloseCall");
        }
    }

    int _imageCount;
    public int ImageCount
    {
        get
        {
            return _imageCount;
        }

        set
        {
            _imageCount = value;
            OnPropertyChanged("ImageCount");
        }
    }

    /// <summary>
    /// Each command is built on first read and then reused, so bindings always get the same
    /// instance.
    /// </summary>
    Command _addImageCommand;
    public Command AddImage
    {
        get
        {
            return _addImageCommand ?? 
               (_addImageCommand = new Command(AddHazardImage));
        }
    }

    Command _attachImageCommand;
    public Command AttachImage
    {
        get
        {
            return _attachImageCommand ?? 
               (_attachImageCommand = new Command(AttachHazardImage));
        }
    }


    Command _deleteImageCommand;
    public Command DeleteImage
    {
        get
        {
            return _deleteImageCommand ??
               (_deleteImageCommand = new Command<HazardImage>(DeleteHazardImage));
        }
    }

    ICloseCallController _ccController;

    /// <summary>
    /// The controller comes from the app-wide service provider, not from the constructor
    /// parameters.
    /// </summary>
    public CloseCallImageListViewModel(INavigation nav)
    {
        _navigation = nav;
        _ccController = StartUp.ServiceProvider.GetService<ICloseCallController>();
    }
    /// <summary>
    /// Needs ParentCloseCall set. When the controller returns null, the previous list and count
    /// stay as they were; otherwise both are replaced, count first.
    /// </summary>
    public async Task PopulateHazardImageList()
    {
        List<HazardImage>? hi = await _ccController.GetAllImagesByCC(ParentCloseCall!.CloseCallId);
        if (hi is not null)
        {
            ImageCount = hi.Count;
            MyHazardImages = hi;
        }
    }

    /// <summary>
    /// Reopens an existing image in the drawing page with its stored bytes and the item itself, and
    /// without the push animation.
    /// </summary>
    public async void EditHazardImage(HazardImage item)
    {
        var nav = new NavigationPage(new DrawingPage(item.Data, item));
        await _navigation.PushModalAsync(nav, false);
    }

    async void AddHazardImage()
    {
        HazardImage hi = new HazardImage
        {
            CloseCallId = ParentCloseCall.CloseCallId
        };

        try
        {
            // The user is asked only when the permission is not already granted; any status other
            // than Granted or Denied after asking ends without a message.
            var cameraStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (cameraStatus != PermissionStatus.Granted)
            {
                cameraStatus = await Permissions.RequestAsync<Permissions.Camera>();
            }

            if (cameraStatus == PermissionStatus.Granted)
            {
                // FireUpCamera shows its own alert when no camera can be used.
                hi.Data = await FireUpCamera();
                // An empty array means the camera was cancelled or is missing, so no drawing page opens.
                if (hi.Data.Length == 0)
                    return;
                // The drawing page gets the captured bytes and a fresh HazardImage that holds only
                // the CloseCallId.
                var nav = new NavigationPage(new DrawingPage(hi.Data, new HazardImage() { CloseCallId = ParentCloseCall.CloseCallId }));
                await _navigation.PushModalAsync(nav);
            }
            else if (cameraStatus == PermissionStatus.Denied)
            {
                await App.UserDialogs.AlertAsync("Can not continue, try again.", "Camera Permission Denied", AppResources.TxtOk);
            }
        }
        catch (Exception e)
        {
            // Errors from permissions, camera or navigation are tracked instead of being thrown
            // out of this async void handler.
            Error.Track(e);
        }
    }

    async void AttachHazardImage()
    {
        PermissionStatus storageStatus = PermissionStatus.Unknown;
        // iOS checks the Photos permission; every other platform checks read-storage permission.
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

        // After the request, Unknown ends with no alert, while any other status that is not
        // Granted shows the denied message.
        if (storageStatus == PermissionStatus.Granted)
        {

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await App.UserDialogs.AlertAsync("Storage Access Not Supported", ":( Permission not granted.", AppResources.TxtOk);
                return;
            }

            MediaFile? img = null;
            img = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
            {
                CompressionQuality = 30,
                PhotoSize = PhotoSize.Small
            });

            // A null result means the user cancelled picking.
            if (img is null) { return; }

            using var result = img.GetStream();
            img.Dispose();

            var nav = new NavigationPage(new DrawingPage(ImageToByteArray(result), new HazardImage() { CloseCallId = ParentCloseCall.CloseCallId }));
            await _navigation.PushModalAsync(nav, false);
        }
        else if (storageStatus != PermissionStatus.Unknown)
        {
            await App.UserDialogs.AlertAsync("Can not continue, try again.", "Storage Permission Denied", AppResources.TxtOk);
        }
    }

    /// <summary>
    /// Returns an empty array, never null, both when no usable camera exists (after the alert) and
    /// when the user cancels; AddHazardImage treats a length of 0 as the signal to stop.
    /// </summary>
    async Task<byte[]> FireUpCamera()
    {
        await CrossMedia.Current.Initialize();

        if (!CrossMedia.Current.IsCameraAvailable ||
            !CrossMedia.Current.IsTakePhotoSupported)
        {
            await App.UserDialogs.AlertAsync("No Camera", ":( No camera available.", AppResources.TxtOk);
            return new byte[0];
        }

        MediaFile? m = null;

        // Cropping is allowed, the rear camera is the default, and the file name is built from the
        // local time down to the second.
        m = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
        {
            AllowCropping = true,
            PhotoSize = PhotoSize.Medium,
            CompressionQuality = 30,
            DefaultCamera = CameraDevice.Rear,
            Directory = "SELMENEX",
            Name = DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg"
        });

        if (m is null) { return new byte[0]; }

        using var mStream = m.GetStream();
        var result = ImageToByteArray(mStream);

        m.Dispose();

        return result;
    }
    /// <summary>
    /// Copies from the stream's current position to its end, so an empty stream gives an empty
    /// array.
    /// </summary>
    static byte[] ImageToByteArray(System.IO.Stream input)
    {
        using MemoryStream ms = new MemoryStream();
        input.CopyTo(ms);
        return ms.ToArray();
    }
    /// <summary>
    /// Reloading after the delete keeps MyHazardImages and ImageCount in step with what the
    /// controller holds.
    /// </summary>
    async void DeleteHazardImage(HazardImage item)
    {
        await _ccController.Delete(item);
        await PopulateHazardImageList();
    }
}
