/*
 * Defines the SQLite row for a safety exchange, which has the conversation fields without the type
 * and verification options. It adds latitude, longitude and accuracy as text.
 * SafetyExchangeBehaviour rows refer to it through SafetyExchangeId.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class SafetyExchange {
        public SafetyExchange() {
        }

        [PrimaryKey]
        [AutoIncrement]
        public int SafetyExchangeId { get; set; }

        public string ConversationDate { get; set; }

        public string PersonHoldingConversation { get; set; }

        public string ConversationHeldWith { get; set; }

        public string Location { get; set; }

        public string ConversationResult { get; set; }

        public string AccompaniedBy { get; set; }

        public string Status { get; set; }

        public string TimeZone { get; set; }

        public string Division { get; set; }

        public string Project { get; set; }

        public string ReviewState { get; set; }

        public string UniqueId { get; set; }

        public string Guid { get; set; }

        public string Latitude { get; set; }

        /// <summary>
        /// Spelled Longitude here, while the brief and close-call tables use Longtitude, so code
        /// that copies coordinates between them must map the names by hand.
        /// </summary>
        public string Longitude { get; set; }

        public string Accuracy { get; set; }
    }
}
