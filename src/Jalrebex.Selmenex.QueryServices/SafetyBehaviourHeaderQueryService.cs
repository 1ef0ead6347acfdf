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
    /// <summary>
    /// Reads behaviour headers from the configuration document.
    /// </summary>
    public class SafetyBehaviourHeaderQueryService : ISafetyBehaviourHeaderQueryService
    {
        private readonly IConnection<ApplicationDocumentDto> _connection;

        public SafetyBehaviourHeaderQueryService(IConnection<ApplicationDocumentDto> connection)
        {
            _connection = connection;
        }

        public IEnumerable<IDescribedEntity> GetAll()
        {
            var entity = GetEntity(_connection);
            return DescribedEntityHelper.Convert(entity.Items);
        }

        public IDescribedEntity GetItem(string identity)
        {
            // Converts every header and then takes the first match. Unlike the item service there
            // is no null guard, so a null identity matches only a header whose Identity is null.
            return GetAll().FirstOrDefault(p => p.Identity == identity);
        }

        private static EntitiesNamedDto GetEntity(IConnection<ApplicationDocumentDto> connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            var conn = connection.GetConnection();
            // First throws if the document has no "safetybehaviourheader" entity.
            return conn.Entities.First(p => p.Name == "safetybehaviourheader");
        }
    }
}
