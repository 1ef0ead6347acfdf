/*
 * Serves divisions from the "division" entity set in the application document and filters them
 * through the "company->division" relationship set. Both sets are looked up by exact name on every
 * call and must exist, or First throws. GetRelatedToCompany collects the right-hand identities of
 * relationship items whose left identity is the company, then keeps the divisions whose identity
 * is among them.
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
    public class DivisionQueryService : IDivisionQueryService
    {
        private readonly IConnection<ApplicationDocumentDto> _connection;

        public DivisionQueryService(IConnection<ApplicationDocumentDto> connection)
        {
            _connection = connection;
        }

        public IEnumerable<IDescribedEntity> GetAll()
        {
            return GetEntity(_connection).Items.Convert();
        }

        public IEnumerable<IDescribedEntity> GetRelatedToCompany(string companyId)
        {
            if (companyId == null)
            {
                throw new ArgumentNullException(nameof(companyId));
            }

            var relationship = GetCompanyDivisionRelationship(_connection);

            // This is a deferred query, re-run for each division checked by Contains below. For
            // example, items (c1,d1), (c1,d2) and (c2,d3) with companyId c1 give d1 and d2. An
            // unknown company gives an empty result, and repeated pairs do not repeat a division.
            var identities = relationship.Items.Where(p => p.LeftIdentity == companyId).Select(p => p.RightIdentity);

            return GetEntity(_connection).Items.Where(p => identities.Contains(p.Identity)).Convert();
        }

        private static EntitiesNamedDto GetEntity(IConnection<ApplicationDocumentDto> connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            return connection.GetConnection().Entities.First(p => p.Name == "division");
        }

        private static EntityRelationshipNameDto GetCompanyDivisionRelationship(IConnection<ApplicationDocumentDto> connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            return connection.GetConnection().Relationships.First(p => p.Name == "company->division");
        }
    }
}
