/*
 * Puts the company, division and project query services behind one facade. The list methods pass
 * straight through. The methods taking identities or descriptions first reject null with
 * ArgumentNullException and then delegate. GetCompanyByDescription adds an existence check, so a
 * missing company surfaces as an ArgumentException naming the description instead of whatever the
 * company lookup itself would raise.
 */
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain;
using System;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.QueryServices
{
    public class OrganizationalQueryService : IOrganizationalQueryService
    {
        private readonly ICompanyQueryService _companyQueryService;
        private readonly IDivisionQueryService _divisionQueryService;
        private readonly IProjectQueryService _projectQueryService;

        public OrganizationalQueryService(
            ICompanyQueryService companyQueryService,
            IDivisionQueryService divisionQueryService,
            IProjectQueryService projectQueryService)
        {
            _companyQueryService = companyQueryService;
            _divisionQueryService = divisionQueryService;
            _projectQueryService = projectQueryService;
        }

        public IEnumerable<IDescribedEntity> GetCompanies()
        {
            return _companyQueryService.GetAll();
        }

        public IEnumerable<IDescribedEntity> GetDivisions()
        {
            return _divisionQueryService.GetAll();
        }

        public IEnumerable<IDescribedEntity> GetProjects()
        {
            return _projectQueryService.GetAll();
        }

        /// <summary>
        /// With CompanyQueryService injected, this returns false instead of throwing when the
        /// document has no company set.
        /// </summary>
        public bool HasCompanies()
        {
            return _companyQueryService.Any();
        }

        public bool CompanyExists(string identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            return _companyQueryService.Exists(identity);
        }

        public bool CompanyExistByDescription(string description)
        {
            if (description == null)
            {
                throw new ArgumentNullException(nameof(description));
            }

            return _companyQueryService.ExistsWithDescription(description);
        }

        /// <summary>
        /// The company list is read twice, once for the check and once for the lookup. For example,
        /// the description "Site A" with no match gives ArgumentException "company [Site A] does
        /// not exist".
        /// </summary>
        public IDescribedEntity GetCompanyByDescription(string description)
        {
            if (description == null)
            {
                throw new ArgumentNullException(nameof(description));
            }

            if (!CompanyExistByDescription(description))
            {
                throw new ArgumentException($"company [{description}] does not exist", nameof(description));
            }

            return _companyQueryService.ByDescription(description);
        }

        /// <summary>
        /// An unknown company id is not rejected here. With DivisionQueryService injected, it
        /// simply yields an empty sequence.
        /// </summary>
        public IEnumerable<IDescribedEntity> GetDivisionsRelatedToCompany(string companyId)
        {
            if (companyId == null)
            {
                throw new ArgumentNullException(nameof(companyId));
            }

            return _divisionQueryService.GetRelatedToCompany(companyId);
        }

        public IEnumerable<IDescribedEntity> GetProjectsRelatedToDivision(string divisionId)
        {
            if (divisionId == null)
            {
                throw new ArgumentNullException(nameof(divisionId));
            }

            return _projectQueryService.GetRelatedToDivision(divisionId);
        }
    }
}
