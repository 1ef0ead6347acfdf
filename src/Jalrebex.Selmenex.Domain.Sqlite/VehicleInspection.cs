/*
 * Defines the SQLite header row of a vehicle inspection, holding the registration, a text
 * personal-vehicle field and an integer vehicle status ID. The per-question results are kept in
 * VehicleInspectionAnswer rows that point back through VehicleInspectionId.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class VehicleInspection {
        #region Constructors

        public VehicleInspection() {
        }

        #endregion Constructors

        #region Properties

        [PrimaryKey]
        [AutoIncrement]
        public int VehicleInspectionId { get; set; }

        public string InspectionDate { get; set; }

        public string Username { get; set; }

        public int DivisionId { get; set; }

        public int ProjectId { get; set; }

        public string VehicleReg { get; set; }

        /// <summary>
        /// Held as text rather than a bool, so its meaning depends on the strings callers write.
        /// </summary>
        public string PersonalVehicle { get; set; }

        public int VehicleStatusId { get; set; }

        public string Status { get; set; }

        public string TimeZone { get; set; }

        public string UniqueId { get; set; }

        public string ReviewState { get; set; }

        #endregion Properties
    }
}
