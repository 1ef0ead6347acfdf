/*
 * Serves the "safetybehaviouritem" entity collection of the document connection as described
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
    public class SafetyBehaviourItemQueryService : ISafetyBehaviourItemQueryService
    {
        private readonly IConnection<ApplicationDocumentDto> _connection;

        public SafetyBehaviourItemQueryService(IConnection<ApplicationDocumentDto> connection)
        {
            _connection = connection;
        }

        public IEnumerable<IDescribedEntity> GetAll()
        {
            return DescribedEntityHelper.Convert(GetEntity(_connection).Items);
        }

        public IDescribedEntity GetItem(string identity)
        {
            // A null identity is rejected here, so a relationship row with no right identity fails
            // when SafetyBehaviourConfigurationQueryService resolves it.
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            // Converts and scans the whole collection on every call, and returns null when nothing
            // matches.
            return GetAll().FirstOrDefault(p => p.Identity == identity);
        }

        private static EntitiesNamedDto GetEntity(IConnection<ApplicationDocumentDto> connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // Throws InvalidOperationException if no entity collection has this name.
            return connection.GetConnection().Entities.First(p => p.Name == "safetybehaviouritem");
        }
    }
}
