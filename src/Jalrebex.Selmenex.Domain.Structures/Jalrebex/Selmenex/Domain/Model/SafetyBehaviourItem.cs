/*
 * A checkable behaviour entry with its own Id, a ConfigId and a description.
 */
namespace Jalrebex.Selmenex.Domain.Model
{
    public class SafetyBehaviourItem
    {
        public int Id { get; set; }

        public int ConfigId { get; set; }

        public string Description { get; set; }

        public bool IsChecked { get; set; }
    }
}
