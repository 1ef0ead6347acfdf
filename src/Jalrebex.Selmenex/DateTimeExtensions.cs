using System;

namespace Jalrebex.Selmenex
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The picked date at the picked time, offset as the device's zone is at <paramref name="now"/> (default: the current clock).
        /// </summary>
        public static DateTimeOffset GetEventDateTime(this DateTime date, TimeSpan time, DateTime? now = null)
        {
            return new DateTimeOffset(DateTime.SpecifyKind(date.Date + time, DateTimeKind.Unspecified), TimeZoneInfo.Local.GetUtcOffset(now ?? DateTime.Now));
        }
    }
}
