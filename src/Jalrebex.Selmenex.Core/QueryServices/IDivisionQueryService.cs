using Jalrebex.Selmenex.Domain;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Division queryservice
    /// <para>
    /// .
    /// <list type="">
    /// <see cref="GetAll()"/>
    /// <see cref="GetRelatedToCompany(string)"/>
    /// </list>
    /// </para>
    /// </summary>
    public interface IDivisionQueryService
    {
        /// <summary>
        /// Returns every division, across all companies.
        /// </summary>
        IEnumerable<IDescribedEntity> GetAll();
        /// <summary>
        /// Filters divisions by the parent company's identity, following the Company &gt; Division
        /// hierarchy.
        /// </summary>
        IEnumerable<IDescribedEntity> GetRelatedToCompany(string companyId);
    }
}
