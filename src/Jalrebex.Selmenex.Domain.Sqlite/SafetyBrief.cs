/*
 * Defines the SQLite row for a safety brief, which shares its location, coordinate and time zone
 * text fields with BestPractice and StarterBrief. It adds an integer count of people briefed and
 * the name of an additional moderator. The key is named Id rather than after the class.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class SafetyBrief {
        #region Constructors

        public SafetyBrief() {
        }

        #endregion Constructors

        #region Properties

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public string EventTime { get; set; }

        public string EventDate { get; set; }

        public string Project { get; set; }

        public string SiteType { get; set; }

        public string Description { get; set; }

        public string UniqueId { get; set; }

        public string Location { get; set; }

        public string Division { get; set; }

        public string Longtitude { get; set; }

        public string Latitude { get; set; }

        public string Accuracy { get; set; }

        public string TimeZone { get; set; }

        /// <summary>
        /// An integer column, so a row saved without setting it reads back as 0.
        /// </summary>
        public int NumberBriefed { get; set; }

        public string AdditionalModerator { get; set; }

        #endregion Properties
    }
}
