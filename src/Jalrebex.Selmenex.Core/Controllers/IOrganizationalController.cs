/*
 * Declares synchronous company and division lookups keyed by strings. Divisions come from a
 * company id, a described entity from a company description, and there is also the description
 * list and a bool check.
 */
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Model;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Organizations
    /// </summary>
    public interface IOrganizationalController
    {
        IEnumerable<Division> GetDivisions(string companyId);
        IDescribedEntity CompanyFromDescription(string description);
        IEnumerable<string> CompanyDescriptions();
        bool HasCompanies();
    }
}
