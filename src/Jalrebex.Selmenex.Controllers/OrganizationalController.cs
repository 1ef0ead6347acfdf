/*
 * Builds the company, division and project view from the organizational query service.
 * GetDivisions and CompanyFromDescription reject blank input and unknown companies with
 * ArgumentException before querying further. Each division is mapped through Build, which queries
 * that division's projects and maps them with CreateProject, so one project query runs per
 * division.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Model;

namespace Jalrebex.Selmenex.Controllers
{
    public class OrganizationalController : IOrganizationalController
    {
        private readonly IOrganizationalQueryService _organizationalQueryService;

        public OrganizationalController(IOrganizationalQueryService organizationalQueryService)
        {
            _organizationalQueryService = organizationalQueryService;
        }

        public IEnumerable<Division> GetDivisions(string companyId)
        {
            if (string.IsNullOrWhiteSpace(companyId))
            {
                throw new ArgumentException("Cannot be null empty or whitespace",nameof(companyId));
            }

            if (!_organizationalQueryService.CompanyExists(companyId))
            {
                throw new ArgumentException($"with Identity [{companyId}] does not exist", nameof(companyId));
            }

            // GetDivisionsRelatedToCompany is called immediately. The mapping through Build, and
            // with it each division's project query, runs only when the caller enumerates the
            // result, and runs again on every enumeration.
            return _organizationalQueryService.GetDivisionsRelatedToCompany(companyId).Select(p => Build(_organizationalQueryService, p));
        }

        public IDescribedEntity CompanyFromDescription(string description)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                throw new ArgumentException("Cannot be null empty or whitespace", nameof(description));
            }

            if (!_organizationalQueryService.CompanyExistByDescription(description))
            {
                throw new ArgumentException($"{description} does not exist", nameof(description));
            }

            // Reached only after the existence check passes, so the lookup is made for a
            // description already known to the query service.
            return _organizationalQueryService.GetCompanyByDescription(description);
        }

        /// <summary>
        /// Projects only the Description of each company; no validation happens here.
        /// </summary>
        public IEnumerable<string> CompanyDescriptions()
        {
            return _organizationalQueryService.GetCompanies().Select(p => p.Description);
        }

        public bool HasCompanies()
        {
            return _organizationalQueryService.HasCompanies();
        }

        /// <summary>
        /// Ids come from ToInt on each entity's Identity. The project list is materialised with
        /// ToList, so it is fixed once the division is built.
        /// </summary>
        private static Division Build(IOrganizationalQueryService organizationalQueryService, IDescribedEntity p)
        {
            return new Division
            {
                Id = p.Identity.ToInt(),
                Description = p.Description,
                Projects = GetProjectsRelatedToDivision(organizationalQueryService,p).Select(CreateProject).ToList()
            };
        }

        private static IEnumerable<IDescribedEntity> GetProjectsRelatedToDivision(IOrganizationalQueryService organizationalQueryService, IDescribedEntity p)
        {
            return organizationalQueryService.GetProjectsRelatedToDivision(p.Identity);
        }

        private static Project CreateProject(IDescribedEntity source)
        {
            return new Project
            {
                Id = source.Identity.ToInt(),
                Description = source.Description
            };
        }

        private static Company CreateCompany(IDescribedEntity source)
        {
            return new Company
            {
                Description = source.Description
            };
        }
    }
}
