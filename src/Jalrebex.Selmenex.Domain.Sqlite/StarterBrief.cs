/*
 * Defines the SQLite row for a starter brief, with the same fields as SafetyBrief minus the
 * additional moderator. Date, time, location and coordinates are stored as text. The key is named
 * Id and is generated on insert.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class StarterBrief {
        #region Constructors

        public StarterBrief() {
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
        /// An integer column, so a brief saved without setting it reads back as 0.
        /// </summary>
        public int NumberBriefed { get; set; }

        #endregion Properties
    }
}
