/*
 * Android ILocalizeTimezone, registered with DependencyService by the assembly attribute. It
 * returns the Id of TimeZoneInfo.Local, the device's current zone.
 */
using System;
using Jalrebex.Selmenex.DependancyInterfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Jalrebex.Selmenex.Droid.LocalizeTimezone))]
namespace Jalrebex.Selmenex.Droid
{
    public class LocalizeTimezone : ILocalizeTimezone
    {
        public string GetTimeZone()
        {
            return TimeZoneInfo.Local.Id;
        }
    }
}
