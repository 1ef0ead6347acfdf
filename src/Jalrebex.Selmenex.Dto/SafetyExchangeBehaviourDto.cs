/*
 * Records one behaviour observed in a safety exchange, keyed by the exchange id and a behaviour
 * type id, with a comment and audit fields.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class SafetyExchangeBehaviourDto
    {
        public int SafetyExchangeBehaviourId { get; set; }

        public int SafetyExchangeId { get; set; }

        public int BehaviourTypeId { get; set; }

        public string Comment { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }

        /// <summary>
        /// Typed as IEnumerable but started as an empty List. Callers can enumerate it, but they
        /// must cast it or replace it to add items.
        /// </summary>
        public IEnumerable<SafetyBehaviourConfigDto> SafetyBehaviourConfigs { get; set; } = new List<SafetyBehaviourConfigDto>();
    }
}
