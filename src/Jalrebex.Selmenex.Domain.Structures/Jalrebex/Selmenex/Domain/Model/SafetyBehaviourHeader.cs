/*
 * A checkable header grouping SafetyBehaviourItem entries. Items is not initialised and stays null
 * until assigned, unlike BehaviourType.Behaviours.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Domain.Model
{
    public class SafetyBehaviourHeader
    {
        public int Id { get; set; }

        public int ConfigId { get; set; }

        public string Description { get; set; }

        public List<SafetyBehaviourItem> Items { get; set; }

        public bool IsChecked { get; set; }
    }
}
