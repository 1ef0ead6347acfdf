/*
 * Describes one behaviour header by id, text and display order, with audit fields.
 * SafetyBehaviourConfigDto refers to it through SafetyBehaviourHeaderId.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class SafetyBehaviourHeaderDto
    {
        public int SafetyBehaviourHeaderId { get; set; }

        public string Description { get; set; }

        public int DisplayOrder { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
