/*
 * Lists behaviour types by reading the entity set named "behaviourtype" from the application
 * document the connection supplies and converting its items to described entities. GetAll goes
 * through the static GetEntity helper, which checks the connection and then picks the named set.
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
    public class BehaviourTypeQueryService : IBehaviourTypeQueryService
    {
        private readonly IConnection<ApplicationDocumentDto> _connection;

        public BehaviourTypeQueryService(IConnection<ApplicationDocumentDto> connection)
        {
            _connection = connection;
        }

        public IEnumerable<IDescribedEntity> GetAll()
        {
            return GetEntity(_connection).Items.Convert();
        }

        /// <summary>
        /// A null connection is only caught here, on each call, because the constructor stores it
        /// unchecked. First throws InvalidOperationException if the document has no set with
        /// exactly this name.
        /// </summary>
        private static EntitiesNamedDto GetEntity(IConnection<ApplicationDocumentDto> connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            return connection.GetConnection().Entities.First(p => p.Name == "behaviourtype");
        }
    }
}
