/*
 * Each row records one behaviour observed in a SafetyExchange, holding integer IDs for the config,
 * behaviour type, header and item, plus free-text comments.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class SafetyExchangeBehaviour {
        public SafetyExchangeBehaviour() {
        }

        [PrimaryKey]
        [AutoIncrement]
        public int SafetyExchangeBehaviourId { get; set; }

        public int SafetyExchangeId { get; set; }

        public int ConfigId { get; set; }

        public int BehaviourTypeId { get; set; }

        public string UniqueId { get; set; }

        public string Comments { get; set; }

        public int HeaderId { get; set; }

        public int ItemId { get; set; }
    }
}
