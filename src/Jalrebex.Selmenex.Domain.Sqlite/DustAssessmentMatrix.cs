/*
 * Each row pairs one combination of weather, ground, distance and wind direction IDs with an
 * assessment status ID.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class DustAssessmentMatrix {
        public DustAssessmentMatrix() {
        }

        [PrimaryKey]
        [AutoIncrement]
        public int DustAssessmentMatrixId { get; set; }

        public int WeatherId { get; set; }

        public int GroundId { get; set; }

        public int DistanceId { get; set; }

        public int WindDirectionId { get; set; }

        public int AssessmentStatusId { get; set; }
    }
}
