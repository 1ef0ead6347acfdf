/*
 * Holds one answer to a vehicle inspection question. It has the same shape as
 * SafetyInspectionAnswer but is keyed to a VehicleInspection.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class VehicleInspectionAnswer {
        #region Constructors

        public VehicleInspectionAnswer() {
        }

        #endregion Constructors

        #region Properties

        [PrimaryKey]
        [AutoIncrement]
        public int VehicleInspectionAnswerId { get; set; }

        public int VehicleInspectionId { get; set; }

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
