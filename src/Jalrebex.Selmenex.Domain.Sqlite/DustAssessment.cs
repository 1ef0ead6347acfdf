/*
 * Defines the SQLite row for a dust assessment. Weather, ground, distance, wind direction,
 * division and project are held as integer IDs rather than text. The four condition IDs match the
 * columns of DustAssessmentMatrix. Both a text Status and an integer AssessmentStatus are kept as
 * separate columns.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class DustAssessment {
        #region Constructors

        public DustAssessment() {
        }

        #endregion Constructors

        #region Properties

        [PrimaryKey]
        [AutoIncrement]
        public int DustAssessmentId { get; set; }

        public string DustAssessmentDate { get; set; }

        public string WorkType { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// WeatherId, GroundId, DistanceId and WindDirectionId use the same names as the
        /// DustAssessmentMatrix columns. This lets callers match an assessment against a matrix
        /// row.
        /// </summary>
        public int WeatherId { get; set; }

        public int GroundId { get; set; }

        public int DistanceId { get; set; }

        public int WindDirectionId { get; set; }

        public int DivisionId { get; set; }

        public int ProjectId { get; set; }

        public string Status { get; set; }

        public string TimeZone { get; set; }

        public string UniqueId { get; set; }

        public string Comments { get; set; }

        public int AssessmentStatus { get; set; }

        public string Briefed { get; set; }

        #endregion Properties
    }
}
