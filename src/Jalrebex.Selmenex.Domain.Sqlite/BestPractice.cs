/*
 * Defines the row shape of a SQLite table of best-practice records through sqlite-net attributes.
 * With no Table attribute, the library names the table after the class. Every field apart from the
 * key is kept as text, including the coordinates and LsrItemConfigId.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class BestPractice {
        #region Constructors

        public BestPractice() {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Starts at 0 on a new object, and sqlite-net writes the generated key back into it after
        /// an insert.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int BestPracticeId { get; set; }

        /// <summary>
        /// Date and time sit in separate text columns, so sorting or comparing them depends on the
        /// string format the callers write.
        /// </summary>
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

        public string ParentGuid { get; set; }

        public string LsrItemConfigId { get; set; }

        #endregion Properties
    }
}
