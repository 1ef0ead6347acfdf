/*
 * Defines the SQLite row for a close-call record through sqlite-net attributes, with the table
 * named after the class. Beyond the fields it shares with the other event records, it carries a
 * Resolution and a Status. HazardImage rows point back to it through CloseCallId.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class CloseCall {
        #region Constructors

        public CloseCall() {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Generated by the database on insert. HazardImage.CloseCallId holds this value to tie
        /// images to the record.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int CloseCallId { get; set; }

        public string EventTime { get; set; }

        public string EventDate { get; set; }

        public string Project { get; set; }

        public string SiteType { get; set; }

        public string Description { get; set; }

        public string Resolution { get; set; }

        public string UniqueId { get; set; }

        public string Location { get; set; }

        public string Status { get; set; }

        public string Division { get; set; }

        public string Longtitude { get; set; }

        public string Latitude { get; set; }

        public string Accuracy { get; set; }

        public string TimeZone { get; set; }

        public string ParentGuid { get; set; }

        /// <summary>
        /// An integer column here, whereas BestPractice stores a field of the same name as text.
        /// </summary>
        public int LsrItemConfigId { get; set; }

        #endregion Properties
    }
}
