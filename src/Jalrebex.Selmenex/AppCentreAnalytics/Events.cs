/*
 * Records a named custom event through App Center Analytics.
 */
using Microsoft.AppCenter.Analytics;

namespace Jalrebex.Selmenex.AppCentreAnalytics
{
    public static class Events
    {
        public static void Track(string name)
        {
            Analytics.TrackEvent(name);
        }
    }
}
