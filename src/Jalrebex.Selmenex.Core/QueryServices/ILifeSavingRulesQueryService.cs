using Jalrebex.Selmenex.Domain;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Life saving rules queryservice
    /// </summary>
    public interface ILifeSavingRulesQueryService
    {
        /// <summary>
        /// Returns the life-saving rules, each with an identity and a description.
        /// </summary>
        IEnumerable<IDescribedEntity> GetAll();
    }
}
