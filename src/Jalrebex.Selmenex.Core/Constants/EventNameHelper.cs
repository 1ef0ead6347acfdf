/*
 * Event name strings, each equal to its field name, so a name that is logged or sent matches the
 * constant used in code.
 */
namespace Jalrebex.Selmenex.Core.Constants
{
    /// <summary>
    /// Names of the analytics events.
    /// </summary>
    public static class EventNameHelper
    {
        /// <summary>
        /// These are consts, so callers hold their own copies of the text. Renaming a value changes
        /// the event name that is reported and requires the dependent code to be rebuilt.
        /// </summary>
        public const string BestPracticeSyncClicked = "BestPracticeSyncClicked";
        public const string CloseCallSyncClicked = "CloseCallSyncClicked";
        public const string DustAssessmentSyncClicked = "DustAssessmentSyncClicked";
        public const string SafetyConversationSyncClicked = "SafetyConversationSyncClicked";
        public const string SafetyExchangeSyncClicked = "SafetyExchangeSyncClicked";
        public const string SafetyInspectionSyncClicked = "SafetyInspectionSyncClicked";
        public const string StarterBriefSyncClicked = "StarterBriefSyncClicked";
        public const string VehicleInspectionSyncClicked = "VehicleInspectionSyncClicked";
        public const string DefaultVehicleAdded = "DefaultVehicleAdded";
        public const string ProfileSaveClicked = "ProfileSaveClicked";
    }
}
