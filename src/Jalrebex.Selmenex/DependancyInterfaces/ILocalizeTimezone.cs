namespace Jalrebex.Selmenex.DependancyInterfaces
{
    public interface ILocalizeTimezone
    {
        /// <summary>
        /// The device time zone id.
        /// </summary>
        string GetTimeZone();
    }
}
