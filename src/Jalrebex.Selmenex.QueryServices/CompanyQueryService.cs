/*
 * Answers company questions from the "company" entity set in the application document. Every call
 * rebuilds the list from the document through GetEntity, and lookups by identity or description
 * scan the converted list. Any tolerates a missing set and returns false. GetAll and the lookups
 * built on it read Items directly, so they need the set to exist.
 */
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalrebex.Selmenex.QueryServices
{
    public class CompanyQueryService : ICompanyQueryService
    {
        private readonly IConnection<ApplicationDocumentDto> _connection;

        public CompanyQueryService(IConnection<ApplicationDocumentDto> connection)
        {
            _connection = connection;
        }

        public IEnumerable<IDescribedEntity> GetAll()
        {
            return GetEntity().Items.Convert();
        }

        /// <summary>
        /// First throws InvalidOperationException when no description matches exactly. Callers
        /// wanting a clearer error check ExistsWithDescription first.
        /// </summary>
        public IDescribedEntity ByDescription(string description)
        {
            return GetAll().First(p => p.Description == description);
        }

        public bool Exists(string identity)
        {
            return GetAll().Any(p => p.Identity == identity);
        }

        public bool ExistsWithDescription(string description)
        {
            return GetAll().Any(p => p.Description == description);
        }

        public bool Any()
        {
            return GetEntity()?.Items.Any() == true;
        }

        private EntitiesNamedDto GetEntity()
        {
            // Null when the document has no "company" entity set yet.
            return _connection.GetConnection()?.Entities.FirstOrDefault(p => p.Name == "company");
        }
    }
}
