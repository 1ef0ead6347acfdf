/*
 * Provides a fixed set of lower-case store names as static read-only properties, each getter
 * returning the same string literal on every call. There is no state and no call order; callers
 * read a property wherever a store name is needed, so two stores can only share a name if two
 * getters return the same literal.
 */
namespace Jalrebex.Selmenex.Config
{
    /// <summary>
    /// Changing a returned literal changes the name every caller uses; the nine current values are
    /// all distinct.
    /// </summary>
    public static class Dbs
    {
        public static string Profile
        {
            get
            {
                return "profile";
            }
        }
        public static string DustAssessment
        {
            get
            {
                return "dustassessment";
            }
        }
        public static string CloseCall
        {
            get
            {
                return "closecall";
            }
        }
        public static string Config
        {
            get
            {
                return "config";
            }
        }

        public static string SafetyConversation
        {
            get
            {
                return "safetyconversation";
            }
        }

        public static string SafetyInspection
        {
            get
            {
                return "safetyinspection";
            }
        }

        public static string BestPractice
        {
            get
            {
                return "bestpractice";
            }
        }

        public static string VehicleInspection
        {
            get
            {
                return "vehicleinspection";
            }
        }

        public static string Innovation
        {
            get
            {
                return "innovation";
            }
        }
    }
}
