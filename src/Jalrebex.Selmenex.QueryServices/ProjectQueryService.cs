/*
 * Reads projects from a document-shaped connection that holds entities and relationships as named
 * collections. Both queries take the "project" entity collection by name and turn its items into
 * described entities through DescribedEntityHelper. The division query first reads the
 * "division->project" relationship to decide which project identities to keep. Each call fetches
 * the connection again, so nothing is cached between calls.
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
    public class ProjectQueryService : IProjectQueryService
    {
        private readonly IConnection<ApplicationDocumentDto> _connection;

        /// <summary>
        /// There is no null check here; a null connection shows up as ArgumentNullException from
        /// the private lookups on the first query.
        /// </summary>
        public ProjectQueryService(IConnection<ApplicationDocumentDto> connection)
        {
            _connection = connection;
        }

        public IEnumerable<IDescribedEntity> GetAll()
        {
            return DescribedEntityHelper.Convert(GetEntity(_connection).Items);
        }

        public IEnumerable<IDescribedEntity> GetRelatedToDivision(string divisionId)
        {
            if (divisionId == null)
            {
                throw new ArgumentNullException(nameof(divisionId));
            }

            var relationship = GetDivisionProjectRelationship(_connection);
            // Identities is a deferred query, so the filter below runs it again for each project.
            // For links (d1,p1), (d1,p2) and (d2,p3) with divisionId d1, it yields p1 and p2, and
            // only those two projects are returned.
            var identities = relationship.Items.Where(p => p.LeftIdentity == divisionId).Select(p => p.RightIdentity);

            return DescribedEntityHelper.Convert(GetEntity(_connection).Items.Where(p => identities.Contains(p.Identity)));
        }

        private static EntitiesNamedDto GetEntity(IConnection<ApplicationDocumentDto> connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // First throws InvalidOperationException if no entity collection is named "project".
            return connection.GetConnection().Entities.First(p => p.Name == "project");
        }

        private static EntityRelationshipNameDto GetDivisionProjectRelationship(IConnection<ApplicationDocumentDto> connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            return connection.GetConnection().Relationships.First(p => p.Name == "division->project");
        }
    }
}
