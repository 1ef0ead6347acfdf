/*
 * Defines the SQLite row for a safety conversation, recording who held it, with whom, where, and
 * its type and result. It keeps Status and ReviewState as separate text columns and carries both a
 * UniqueId and a Guid string. The division and project are stored as text rather than IDs.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class SafetyConversation {
        public SafetyConversation() {
        }

        [PrimaryKey]
        [AutoIncrement]
        public int SafetyConversationId { get; set; }

        public string ConversationDate { get; set; }

        public string PersonHoldingConversation { get; set; }

        public string ConversationHeldWith { get; set; }

        public string Location { get; set; }

        public string ConversationType { get; set; }

        public string ConversationResult { get; set; }

        public string AccompaniedBy { get; set; }

        public string VerificationOptions { get; set; }

        public string Status { get; set; }

        public string TimeZone { get; set; }

        public string Division { get; set; }

        public string Project { get; set; }

        public string ReviewState { get; set; }

        public string UniqueId { get; set; }

        /// <summary>
        /// A plain text column. No uniqueness or format is enforced by sqlite-net, and nothing here
        /// fills it in.
        /// </summary>
        public string Guid { get; set; }
    }
}
