/*
 * Sends a handled exception to App Center Crashes, passing any property dictionary through
 * unchanged; properties may be null.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;

namespace Jalrebex.Selmenex.AppCentreAnalytics
{
    public static class Error
    {
        public static void Track(Exception e, IDictionary<string, string> properties = null)
        {
            Crashes.TrackError(e, properties);
        }
    }
}
