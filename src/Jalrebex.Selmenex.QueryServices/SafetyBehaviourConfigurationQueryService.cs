/*
 * Builds header-to-item links from the "safetybehaviourheader->safetybehaviouritem" relationship.
 * Each stored pair of identities becomes a DescribedEntityRelationship whose ends are resolved
 * through the injected header and item query services. Every public query first fetches the
 * relationship by name, then maps the matching items through Create. The results of GetAll and
 * GetLeftItems are deferred, so the header and item lookups run only when a caller enumerates
 * them, and run again on each later enumeration.
 */
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalrebex.Selmenex.QueryServices
{
    public class SafetyBehaviourConfigurationQueryService : ISafetyBehaviourConfigurationQueryService
    {
        private readonly IConnection<ApplicationDocumentDto> _connection;
        private readonly ISafetyBehaviourHeaderQueryService _safetyBehaviourHeaderQueryService;
        private readonly ISafetyBehaviourItemQueryService _safetyBehaviourItemQueryService;

        public SafetyBehaviourConfigurationQueryService(
            IConnection<ApplicationDocumentDto> connection,
            ISafetyBehaviourHeaderQueryService safetyBehaviourHeaderQueryService,
            ISafetyBehaviourItemQueryService safetyBehaviourItemQueryService)
        {
            _connection = connection;
            _safetyBehaviourHeaderQueryService = safetyBehaviourHeaderQueryService;
            _safetyBehaviourItemQueryService = safetyBehaviourItemQueryService;
        }

        public IEnumerable<IDescribedEntityRelationship> GetAll()
        {
            var relationship = GetRelationship(_connection);

            // Only the relationship lookup runs now; each Create call and its two service lookups
            // happen as the result is enumerated.
            return relationship.Items.Select(p => Create(p, _safetyBehaviourHeaderQueryService, _safetyBehaviourItemQueryService));
        }

        public IDescribedEntityRelationship GetItem(string identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            var relationship = GetRelationship(_connection);
            // This matches on the link's own identity, not on either of its ends.
            var item = relationship.Items.FirstOrDefault(p => p.Identity == identity);

            if (item == null)
            {
                return null;
            }

            return Create(item, _safetyBehaviourHeaderQueryService, _safetyBehaviourItemQueryService);
        }

        public IEnumerable<IDescribedEntityRelationship> GetLeftItems(string identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            var relationship = GetRelationship(_connection);
            // Returns every link whose header end is the given identity, so one header yields all
            // of its items in stored order.
            return
                relationship.Items
                .Where(p => p.LeftIdentity == identity)
                .Select(x => Create(x, _safetyBehaviourHeaderQueryService, _safetyBehaviourItemQueryService));
        }

        /// <summary>
        /// Each end is whatever the service's GetItem returns. With the header and item services in
        /// this folder, an unknown identity gives a null end, and a null RightIdentity makes the
        /// item service throw ArgumentNullException.
        /// </summary>
        private static IDescribedEntityRelationship Create(EntityRelationshipDto source, ISafetyBehaviourHeaderQueryService left, ISafetyBehaviourItemQueryService right)
        {
            return new DescribedEntityRelationship
            {
                Identity = source.Identity,
                Left = left.GetItem(source.LeftIdentity),
                Right = right.GetItem(source.RightIdentity)
            };
        }

        private static EntityRelationshipNameDto GetRelationship(IConnection<ApplicationDocumentDto> connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // First throws InvalidOperationException if the document has no relationship with this
            // exact name.
            return connection.GetConnection().Relationships.First(p => p.Name == "safetybehaviourheader->safetybehaviouritem");
        }
    }
}
