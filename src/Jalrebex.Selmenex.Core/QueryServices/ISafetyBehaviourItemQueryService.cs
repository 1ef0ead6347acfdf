using Jalrebex.Selmenex.Domain;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Safety behaviour item queryservice
    /// </summary>
    public interface ISafetyBehaviourItemQueryService
    {
        IEnumerable<IDescribedEntity> GetAll();
        /// <summary>
        /// Fetches one behaviour item by its string identity.
        /// </summary>
        IDescribedEntity GetItem(string identity);
    }
}
