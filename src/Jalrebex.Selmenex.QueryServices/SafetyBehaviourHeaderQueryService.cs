/*
 * Serves the "safetybehaviourheader" entity collection of the document connection as described
 * entities, either the whole collection or one entity picked by identity.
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
    public class SafetyBehaviourHeaderQueryService : ISafetyBehaviourHeaderQueryService
    {
        private readonly IConnection<ApplicationDocumentDto> _connection;

        public SafetyBehaviourHeaderQueryService(IConnection<ApplicationDocumentDto> connection)
        {
            _connection = connection;
        }

        public IEnumerable<IDescribedEntity> GetAll()
        {
            return DescribedEntityHelper.Convert(GetEntity(_connection).Items);
        }

        public IDescribedEntity GetItem(string identity)
        {
            // Converts the whole collection and scans it on every call, returning null when no
            // identity matches. Unlike the item service, this method does not reject a null
            // identity.
            return GetAll().FirstOrDefault(p => p.Identity == identity);
        }

        private static EntitiesNamedDto GetEntity(IConnection<ApplicationDocumentDto> connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // Throws InvalidOperationException if no entity collection has this name.
            return connection.GetConnection().Entities.First(p => p.Name == "safetybehaviourheader");
        }
    }
}
