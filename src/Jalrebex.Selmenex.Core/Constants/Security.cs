namespace Jalrebex.Selmenex.Core.Constants
{
    /// <summary>
    /// Security settings; the app reads none yet.
    /// </summary>
    public static class Security
    {
    }
}
