using Jalrebex.Selmenex.Domain;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Company queryservice
    /// <para>
    /// .
    /// <list type="">
    /// <see cref="GetAll()"/>
    /// <see cref="ByDescription(string)"/>
    /// <see cref="Exists(string)"/>
    /// <see cref="ExistsWithDescription(string)"/>
    /// <see cref="Any()"/>
    /// </list>
    /// </para>
    /// </summary>
    public interface ICompanyQueryService
    {
        /// <summary>
        /// Each company is returned as an IDescribedEntity, carrying an identity and a description.
        /// </summary>
        IEnumerable<IDescribedEntity> GetAll();
        /// <summary>
        /// Matches a company by its display text rather than by its identity.
        /// </summary>
        IDescribedEntity ByDescription(string description);
        /// <summary>
        /// Looks up by identity; ExistsWithDescription looks up by display text.
        /// </summary>
        bool Exists(string identity);
        bool ExistsWithDescription(string description);
        /// <summary>
        /// Returns true when at least one company exists.
        /// </summary>
        bool Any();
    }
}
