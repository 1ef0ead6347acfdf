// Stand-in for Microsoft.AppCenter (+ Analytics, Crashes): nothing is sent; each call writes a line
// to standard error.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// appSecret is ignored and no service starts, where the real AppCenter.Start uses the secret
    /// to connect the listed services.
    /// </summary>
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.Error.WriteLine("AppCenter.Start: " + string.Join(", ", services.Select(s => s.Name)));
        }

        internal static string Format(IDictionary<string, string> properties)
        {
            return properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine("Analytics.TrackEvent: " + name + AppCenter.Format(properties));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine("Crashes.TrackError: " + exception.GetType().Name + ": " + exception.Message + AppCenter.Format(properties));
        }
    }
}
