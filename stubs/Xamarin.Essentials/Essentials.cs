// Stand-in for Xamarin.Essentials (the device; the served package throws off a device): permissions are
// granted, storage persists in the app's data folder, the network and position come from the settings
// SELMENEX_OFFLINE and SELMENEX_LOCATION, and the platform is Android.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Does nothing in this stub, whereas Xamarin.Essentials keeps the activity for later
        /// platform calls.
        /// </summary>
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    public static class Permissions
    {
        /// <summary>
        /// Always Granted here, while Xamarin.Essentials asks Android for the actual status.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new()
        {
            // Granted at once with no prompt, unlike Xamarin.Essentials, which asks the user.
            return Task.FromResult(PermissionStatus.Granted);
        }

        public class BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public class Photos : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }
    }

    public readonly record struct DevicePlatform(string Name)
    {
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public override string ToString() => Name;
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Fixed to Android, unlike Xamarin.Essentials, which reports the platform it runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public static class SecureStorage
    {
        static readonly Storage Store = new Storage("securestorage");

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(Store.Get(key));
        }

        public static Task SetAsync(string key, string value)
        {
            Store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            return Store.Remove(key);
        }
    }

    public static class Preferences
    {
        internal static readonly Storage Store = new Storage("preferences");

        public static bool Get(string key, bool defaultValue)
        {
            var value = Store.Get(key);
            return value == null ? defaultValue : bool.Parse(value);
        }

        public static void Set(string key, bool value)
        {
            Store.Set(key, value.ToString());
        }
    }

    public static class VersionTracking
    {
        const string Launched = "xamarin.essentials.versiontracking.launched";

        // Decided once per process, like the real one: the first process that runs leaves the marker.
        public static bool IsFirstLaunchEver { get; } = Preferences.Store.Get(Launched) == null;

        static VersionTracking()
        {
            Preferences.Store.Set(Launched, "true");
        }
    }

    public static class AppInfo
    {
        static Version Version => (AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Jalrebex.Selmenex") ?? Assembly.GetEntryAssembly()).GetName().Version;

        public static string VersionString => Version.ToString(2);

        public static string BuildString => Version.Build.ToString(CultureInfo.InvariantCulture);
    }

    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => Environment.GetEnvironmentVariable("SELMENEX_OFFLINE") == "1" ? NetworkAccess.None : NetworkAccess.Internet;
    }

    public enum GeolocationAccuracy
    {
        High,
        Best
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; }
        public TimeSpan Timeout { get; }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Accuracy { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// The request's accuracy and timeout and the token are ignored here, unlike
        /// Xamarin.Essentials, and the result's Accuracy stays null.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            var setting = Environment.GetEnvironmentVariable("SELMENEX_LOCATION");
            if (string.IsNullOrEmpty(setting))
            {
                return Task.FromException<Location>(new FeatureNotEnabledException("Location services are not enabled on the device."));
            }
            var parts = setting.Split(',');
            return Task.FromResult(new Location
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message)
        {
        }
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }
}
