/*
 * Shared string keys and defaults, grouped so that config rows, service names and company names
 * are spelled the same everywhere.
 */
namespace Jalrebex.Selmenex.Core.Constants
{
    /// <summary>
    /// Keys of the config table and of the service settings, and fixed default values.
    /// </summary>
    public static class DbConstants
    {
        /// <summary>
        /// Each key equals its field name. Renaming a value changes the key written and read, so
        /// rows stored under the old key would no longer be found.
        /// </summary>
        public static class ConfigDb
        {
            public const string DefaultLanguage = "DefaultLanguage";
            public const string DefaultLocale = "DefaultLocale";
            public const string DefaultCompany = "DefaultCompany";
            public const string DefaultDivision = "DefaultDivision";
            public const string DefaultProject = "DefaultProject";
            public const string DefaultVehicles = "DefaultVehicles";
            public const string AppDocument = "AppDocument";
            public const string Token = "Token";
            public const string Username = "Username";
            public const string ProfileVerified = "ProfileVerified";
        }

        /// <summary>
        /// Names for the close-call service, one with sign-in and one anonymous, kept as plain
        /// strings.
        /// </summary>
        public static class Service
        {
            public const string CloseCall = "CloseCall";
            public const string CloseCallAnon = "CloseCallAnon";
        }

        /// <summary>
        /// The two company defaults differ only in country; both are consts and are compiled into
        /// their callers.
        /// </summary>
        public static class Defaults
        {
            public const string Company = "Jalrebex Rail UK";
            public const string France = "Jalrebex Rail France";
        }
    }
}
