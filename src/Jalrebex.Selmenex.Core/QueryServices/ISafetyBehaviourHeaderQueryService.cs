using Jalrebex.Selmenex.Domain;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Safety behaviour header queryservice
    /// </summary>
    public interface ISafetyBehaviourHeaderQueryService
    {
        IEnumerable<IDescribedEntity> GetAll();
        /// <summary>
        /// Fetches one behaviour header by its string identity.
        /// </summary>
        IDescribedEntity GetItem(string identity);
    }
}
