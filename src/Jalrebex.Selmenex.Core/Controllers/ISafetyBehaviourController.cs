using System.Collections.Generic;
using Jalrebex.Selmenex.Domain.Model;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Safety behaviour
    /// <para>
    /// .
    /// <list type="">
    /// <see cref="GetBehaviourTypes()"/>
    /// <see cref="GetLifeSavingRules()"/>
    /// <see cref="GetSafetyBehaviourHeaders()"/>
    /// </list>
    /// </para>
    /// </summary>
    public interface ISafetyBehaviourController
    {
        /// <summary>
        /// Returns the behaviour types as domain models rather than as described entities.
        /// </summary>
        IEnumerable<BehaviourType> GetBehaviourTypes();
        /// <summary>
        /// Returns the life-saving rules as LsrItem models, which are the options offered for
        /// FeatureLsr rows.
        /// </summary>
        IEnumerable<LsrItem> GetLifeSavingRules();
        /// <summary>
        /// Returns the headers under which safety behaviours are grouped.
        /// </summary>
        IEnumerable<SafetyBehaviourHeader> GetSafetyBehaviourHeaders();
    }
}
