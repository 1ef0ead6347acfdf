/*
 * Supplies the backend address parts and the local database file names, with the host and scheme
 * taken from the environment.
 */
namespace Jalrebex.Selmenex.Core.Constants
{
    /// <summary>
    /// Where the backend is and what the local database files are called. The host and scheme are
    /// read from the settings SELMENEX_SERVER and SELMENEX_PROTOCOL on every use.
    /// </summary>
    public static class AppConfig
    {
        /// <summary>
        /// With SELMENEX_SERVER unset, empty or blank this yields "localhost:5080". Set to
        /// "host:443", it yields that text unchanged, with no validation.
        /// </summary>
        public static string ServerV2 => Setting("SELMENEX_SERVER", "localhost:5080");
        public static string Protocol => Setting("SELMENEX_PROTOCOL", "http");
        /// <summary>
        /// An alias of ServerV2, so the two always return the same value.
        /// </summary>
        public static string Server => ServerV2;

        public const string ServiceBaseV2 = "selmenex/api/v2";
        public const string ServiceBaseSelmenex = "selmenex/api";
        public const string Environment = "secure";
        public const string EnvironmentAnon = "anon";
        public const string UpnDomain = "@jalrebex.com";
        public const string Domain = "rail";

        /// <summary>
        /// The file names are const, so every caller has the text compiled in. Changing one means
        /// rebuilding the assemblies that use it.
        /// </summary>
        public const string Profile = "Profile1.db";
        public const string CloseCall = "CloseCalls4.db";
        public const string ConfigDb = "Config.db";
        public const string SafetyConversationDb = "SafetyConversations2.db";
        public const string DustAssessmentDb = "DustAssessments2.db";
        public const string SafetyInspectionDb = "SafetyInspections2.db";
        public const string BestPracticeDb = "BestPractice4.db";
        public const string VehicleInspectionDb = "VehicleInspections1.db";
        public const string InnovationDb = "Innovation1.db";
        public const string SafetyBriefDb = "SafetyBrief3.db";
        public const string StarterBriefDb = "StarterBrief2.db";
        public const string SafetyExchangeDb = "SafetyExchange2.db";

        /// <summary>
        /// Reads the process environment on each call. Null, empty and whitespace values all fall
        /// back to the default, so a setting can never be made blank.
        /// </summary>
        private static string Setting(string name, string defaultValue)
        {
            var value = System.Environment.GetEnvironmentVariable(name);
            return string.IsNullOrWhiteSpace(value) ? defaultValue : value;
        }
    }
}
