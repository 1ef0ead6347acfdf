/*
 * Side-menu keys that match their field names exactly; as consts, they are copied into callers
 * when those are compiled.
 */
namespace Jalrebex.Selmenex.Core.Constants
{
    /// <summary>
    /// Fixed, untranslated names of the side-menu entries.
    /// </summary>
    public static class MenuConfigItems
    {
        /// <summary>
        /// Each string serves as an identifier, so comparing against these constants avoids typos.
        /// Changing a value changes the identifier everywhere it is compiled in, and code built
        /// against the old value keeps using the old text.
        /// </summary>
        public const string Dashboard = "Dashboard";
        public const string CloseCalls = "CloseCalls";
        public const string SafetyExchanges = "SafetyExchanges";
        public const string SafetyBriefs = "SafetyBriefs";
        public const string StarterBriefs = "StarterBriefs";
        public const string SafetyConversations = "SafetyConversations";
        public const string LifesavingRules = "LifesavingRules";
        public const string DustAssessments = "DustAssessments";
        public const string SafetyInspections = "SafetyInspections";
        public const string VehicleInspections = "VehicleInspections";
        public const string BestPractices = "BestPractices";
        public const string Innovations = "Innovations";
        public const string Profile = "Profile";
    }
}
