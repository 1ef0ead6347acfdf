using Jalrebex.Selmenex.Domain;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Project queryservice
    /// <para>
    /// .
    /// <list type="">
    /// <see cref="GetAll()"/>
    /// <see cref="GetRelatedToDivision(string)"/>
    /// </list>
    /// </para>
    /// </summary>
    public interface IProjectQueryService
    {
        /// <summary>
        /// Returns every project across all divisions.
        /// </summary>
        IEnumerable<IDescribedEntity> GetAll();
        /// <summary>
        /// Filters projects by the identity of their parent division.
        /// </summary>
        IEnumerable<IDescribedEntity> GetRelatedToDivision(string divisionId);
    }
}
