// Stand-in for Plugin.Media (the camera and photo library): the camera takes a blank placeholder image,
// stored as the device stores it, under the user's Pictures folder in the options' Directory with its Name;
// and the library pick returns the file named by SELMENEX_PHOTO, or nothing (a cancelled pick) when unset.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    class MediaImplementation : IMedia
    {
        // A 1x1 white PNG.
        static readonly byte[] Placeholder = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR42mP4//8/AAX+Av4zEpUUAAAAAElFTkSuQmCC");

        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Pictures", options.Directory);
            var path = Path.Combine(Directory.CreateDirectory(folder).FullName, options.Name);
            File.WriteAllBytes(path, Placeholder);
            return Task.FromResult(new MediaFile(path));
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var path = Environment.GetEnvironmentVariable("SELMENEX_PHOTO");
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new MediaFile(path));
        }
    }
}
