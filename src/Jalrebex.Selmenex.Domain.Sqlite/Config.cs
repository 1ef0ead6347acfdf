/*
 * Stores key/value text pairs in a table explicitly named "Config".
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    [Table(nameof(Config))]
    public class Config {
        /// <summary>
        /// Region directives are not code, so these two attributes still apply to ConfigId.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        #region Properties

        public int ConfigId { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        #endregion Properties
    }
}
