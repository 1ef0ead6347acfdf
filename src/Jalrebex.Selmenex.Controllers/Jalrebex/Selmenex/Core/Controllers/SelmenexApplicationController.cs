/*
 * Resolves each listed connection interface from the service provider at startup and calls Load on
 * it.
 */
using System;
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Microsoft.Extensions.Logging;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Starting loads every connection: the databases are opened and the document connection takes
    /// the data container's current document, so no query finds a connection still empty.
    /// </summary>
    public class SelmenexApplicationController : ISelmenexApplicationController
    {
        /// <summary>
        /// Load order follows this array, so the document connection comes before all the
        /// databases. An entry the provider cannot resolve, or whose service does not implement
        /// ILoad, is skipped with no error.
        /// </summary>
        private static readonly Type[] Connections =
        {
            typeof(IConnection<ApplicationDocumentDto>), typeof(IConfigConnection), typeof(IProfileConnection),
            typeof(IBestPracticeConnection), typeof(ICloseCallConnection), typeof(IDustAssessmentConnection),
            typeof(ISafetyConversationConnection), typeof(IInnovationConnection), typeof(ISafetyInspectionConnection),
            typeof(ISafetyBriefConnection), typeof(IStarterBriefConnection), typeof(ISafetyExchangeConnection),
            typeof(IVehicleInspectionConnection)
        };

        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// A null provider throws here, at construction, rather than later inside Start.
        /// </summary>
        public SelmenexApplicationController(IServiceProvider serviceProvider, IDataContainer dataContainer, ILogger logger)
        {
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        }

        /// <summary>
        /// The loads run one after another on the calling thread. An exception from any Load ends
        /// the loop and leaves the later connections unloaded.
        /// </summary>
        public void Start()
        {
            foreach (var connection in Connections)
            {
                (_serviceProvider.GetService(connection) as ILoad)?.Load();
            }
        }
    }
}
