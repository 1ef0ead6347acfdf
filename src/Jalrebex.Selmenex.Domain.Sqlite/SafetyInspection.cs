/*
 * Defines the SQLite header row of a safety inspection, holding the date, user, location, site
 * manager and site type. Division and project are held as integer IDs. The individual answers are
 * stored in SafetyInspectionAnswer rows that point back through SafetyInspectionId.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class SafetyInspection {
        #region Constructors

        public SafetyInspection() {
        }

        #endregion Constructors

        #region Properties

        [PrimaryKey]
        [AutoIncrement]
        public int SafetyInspectionId { get; set; }

        public string InspectionDate { get; set; }

        public string Username { get; set; }

        public string Location { get; set; }

        public string SiteManager { get; set; }

        public int DivisionId { get; set; }

        public int ProjectId { get; set; }

        public string SiteType { get; set; }

        public string Status { get; set; }

        public string TimeZone { get; set; }

        public string UniqueId { get; set; }

        /// <summary>
        /// Kept separate from Status, so one row can carry both a workflow state and a review
        /// state.
        /// </summary>
        public string ReviewState { get; set; }

        #endregion Properties
    }
}
