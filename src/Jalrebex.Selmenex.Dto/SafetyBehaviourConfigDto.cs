/*
 * Places one behaviour item under a header at a display order, with audit fields.
 * SafetyExchangeBehaviourDto holds a collection of these.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class SafetyBehaviourConfigDto
    {
        public int SafetyBehaviourConfigId { get; set; }

        public int SafetyBehaviourHeaderId { get; set; }

        public int SafetyBehaviourItemId { get; set; }

        public int DisplayOrder { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
