/*
 * Carries one option chosen in a safety conversation. SafetyConversationId links it to its
 * conversation. The verification option appears both as a reference and as a plain id, next to
 * audit fields.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class SafetyConversationOptionDto : DescribedEntityDto
    {
        public int SafetyConversationOptionId { get; set; }

        public int SafetyConversationId { get; set; }

        /// <summary>
        /// Both this reference and VerificationOptionId are set independently. Nothing here keeps
        /// them in agreement, so a caller that fills one must fill the other as needed.
        /// </summary>
        public virtual DescribedEntityDto VerificationOption { get; set; }

        public int VerificationOptionId { get; set; }

        public string UserName { get; set; }
        public string SystemAction { get; set; }

        public string DateModified { get; set; }


        public string DateCreated { get; set; }

    }
}
