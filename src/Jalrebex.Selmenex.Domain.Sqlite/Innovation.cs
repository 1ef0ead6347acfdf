/*
 * Defines the SQLite row for an innovation record. It is text-only apart from the generated key,
 * with the date and time kept as separate strings, and it has no location or coordinate fields.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class Innovation {
        #region Constructors

        public Innovation() {
        }

        #endregion Constructors

        #region Properties

        [PrimaryKey]
        [AutoIncrement]
        public int InnovationId { get; set; }

        public string EventTime { get; set; }

        public string EventDate { get; set; }

        public string Description { get; set; }

        public string BenefitsAndGains { get; set; }

        public string UniqueId { get; set; }

        public string Division { get; set; }

        public string TimeZone { get; set; }

        #endregion Properties
    }
}
