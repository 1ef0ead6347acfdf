/*
 * Holds one answer to a safety inspection question. It links to its SafetyInspection and to a
 * config item and header by integer IDs.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class SafetyInspectionAnswer {
        #region Constructors

        public SafetyInspectionAnswer() {
        }

        #endregion Constructors

        #region Properties

        [PrimaryKey]
        [AutoIncrement]
        public int SafetyInspectionAnswerId { get; set; }

        public int SafetyInspectionId { get; set; }

        public int ConfigId { get; set; }

        /// <summary>
        /// Stored as an integer, so an answer row saved without setting it reads back as 0.
        /// </summary>
        public int Answer { get; set; }

        public string UniqueId { get; set; }

        public string Comments { get; set; }

        public int HeaderId { get; set; }

        #endregion Properties
    }
}
