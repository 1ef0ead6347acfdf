using Jalrebex.Selmenex.Domain;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Organizational queryservice
    /// <para>
    /// Bear in mind that you need to comply to the hierarchy: Company > Division > Project, Company > Project.
    /// <list type="">
    /// <see cref="GetCompanies()"/>
    /// <see cref="GetDivisions()"/>
    /// <see cref="GetProjects()"/>
    /// <see cref="HasCompanies()"/>
    /// <see cref="CompanyExists(string)"/>
    /// <see cref="CompanyExistByDescription(string)"/>
    /// <see cref="GetCompanyByDescription(string)"/>
    /// <see cref="GetDivisionsRelatedToCompany(string)"/>
    /// 
    /// </list>
    /// </para>
    /// </summary>
    public interface IOrganizationalQueryService
    {
        IEnumerable<IDescribedEntity> GetCompanies();
        IEnumerable<IDescribedEntity> GetDivisions();
        IEnumerable<IDescribedEntity> GetProjects();
        /// <summary>
        /// Returns true when at least one company exists.
        /// </summary>
        bool HasCompanies();
        /// <summary>
        /// Looks up by identity; CompanyExistByDescription looks up by display text.
        /// </summary>
        bool CompanyExists(string identity);
        bool CompanyExistByDescription(string description);
        IDescribedEntity GetCompanyByDescription(string description);

        /// <summary>
        /// Follows the Company &gt; Division step of the hierarchy.
        /// </summary>
        IEnumerable<IDescribedEntity> GetDivisionsRelatedToCompany(string companyId);
        /// <summary>
        /// Follows the Division &gt; Project step; the Company &gt; Project path has no method
        /// here.
        /// </summary>
        IEnumerable<IDescribedEntity> GetProjectsRelatedToDivision(string divisionId);
        
    }
}
