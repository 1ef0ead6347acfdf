/*
 * Keeps a cached copy of the data container's application document and hands it out as the
 * connection value. The constructor subscribes to the container's change event, and each change
 * refreshes the cached copy through Load.
 */
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Application.Document;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public class ApplicationDocumentConnection : IConnection<ApplicationDocumentDto>, ILoad
    {
        private readonly IDataContainer _dataContainer;
        private ApplicationDocumentDto _entity;

        public ApplicationDocumentConnection(IDataContainer dataContainer)
        {
            _dataContainer = dataContainer;
            _dataContainer.ApplicationDocumentChanged += OnApplicationDocumentChanged;
        }

        private void OnApplicationDocumentChanged(object sender, System.EventArgs e)
        {
            Load();
        }

        public void Load()
        {
            _entity = _dataContainer.ApplicationDocument;
        }

        /// <summary>
        /// Returns null until Load has run or a change event has fired at least once.
        /// </summary>
        public ApplicationDocumentDto GetConnection()
        {
            return _entity;
        }
    }
}
