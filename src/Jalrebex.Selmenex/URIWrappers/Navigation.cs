namespace Jalrebex.Selmenex.URIWrappers
{
    /// <summary>
    /// Paths appended to a service URL, after ".../{environment}/".
    /// </summary>
    public static class Navigation
    {
        public const string ServiceInfoV2 = "systeminfo";
    }
}
