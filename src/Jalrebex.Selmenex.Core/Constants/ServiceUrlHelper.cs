namespace Jalrebex.Selmenex.Core.Constants
{
    /// <summary>
    /// The service path of one environment: no leading "/", always a trailing one.
    /// </summary>
    public static class ServiceUrlHelper
    {
        public static string GetServiceUrl(string serviceBase, string environment)
        {
            return $"{serviceBase}/{environment}/";
        }

        public static string GetServiceUrlV2(string serviceBase, string environment)
        {
            return $"{serviceBase}/{environment}/";
        }
    }
}
