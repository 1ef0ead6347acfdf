/*
 * Lists life saving rule items by reading the "lsritem" entity set from the application document
 * and converting its items to described entities. GetAll relies on GetEntity, which rejects a null
 * connection and takes the set by exact name.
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
    public class LifeSavingRulesQueryService : ILifeSavingRulesQueryService
    {
        private readonly IConnection<ApplicationDocumentDto> _connection;

        public LifeSavingRulesQueryService(IConnection<ApplicationDocumentDto> connection)
        {
            _connection = connection;
        }

        public IEnumerable<IDescribedEntity> GetAll()
        {
            return GetEntity(_connection).Items.Convert();
        }

        private static EntitiesNamedDto GetEntity(IConnection<ApplicationDocumentDto> connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // First throws InvalidOperationException when no set is named "lsritem", so GetAll
            // fails instead of returning an empty list.
            return connection.GetConnection().Entities.First(p => p.Name == "lsritem");
        }
    }
}
