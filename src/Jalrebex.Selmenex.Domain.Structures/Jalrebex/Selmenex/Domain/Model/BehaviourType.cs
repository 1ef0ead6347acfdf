/*
 * A behaviour type with its headers. Behaviours starts as an empty list, so it is non-null unless
 * a caller assigns null.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Domain.Model
{
    public class BehaviourType
    {
        public int Id { get; set; }

        public string Description { get; set; }

        public List<SafetyBehaviourHeader> Behaviours { get; set; } = new List<SafetyBehaviourHeader>();

        public string Comments { get; set; }
    }
}
