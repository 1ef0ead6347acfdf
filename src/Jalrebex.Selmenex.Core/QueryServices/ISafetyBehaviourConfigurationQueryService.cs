/*
 * Declares synchronous reads of described entity relationships: all of them, one by string
 * identity, and the left items for an identity.
 */
using Jalrebex.Selmenex.Domain;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Safety behaviour configuration queryservice
    /// </summary>
    public interface ISafetyBehaviourConfigurationQueryService
    {
        IEnumerable<IDescribedEntityRelationship> GetAll();
        IDescribedEntityRelationship GetItem(string identity);
        IEnumerable<IDescribedEntityRelationship> GetLeftItems(string identity);
    }
}
