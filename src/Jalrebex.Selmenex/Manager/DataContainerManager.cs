/*
 * Holds a profile and a data container inside one shared instance that is created on first use. It
 * also exposes handler fields for load, save, save-failure and set notifications. Each
 * notification's arguments wrap a data container in DataContainerManagerEventArgs.
 */
using System;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core;
using Jalrebex.Portable.Shared.Structures;

namespace Jalrebex.Selmenex.Manager
{
    public class DataContainerManager
    {

        /// <summary>
        /// Set by the first call to Create and returned by every later call.
        /// </summary>
        private static DataContainerManager _instance;
        private IDataContainer _dataContainer;
        private Profile _profile;

        public EventHandler<DataContainerManagerEventArgs> LoadCompleted;

        public EventHandler<DataContainerManagerEventArgs> SaveCompleted;

        public EventHandler<DataContainerManagerEventArgs> SaveFailed;

        public EventHandler<DataContainerManagerEventArgs> SetCompleted;

        public DataContainerManager(Profile profile, IDataContainer dataContainer)
        {
            _profile = profile;
            _dataContainer = dataContainer;
        }

        /// <summary>
        /// Only the first call stores its profile and container; arguments passed to later calls
        /// are ignored and the existing instance is returned.
        /// </summary>
        public static DataContainerManager Create(Profile profile, IDataContainer dataContainer)
        {
            if (_instance == null)
            {
                _instance = new DataContainerManager(profile, dataContainer);
            }

            return _instance;
        }


        public async Task LoadAsync(Profile profile)
        {
        }

        public async Task SaveAsync(IDataContainer dataContainer)
        {
        }


        public async Task SaveUploadAsync(IDataContainer dataContainer, Profile profile)
        {
        }


    }


    public class DataContainerManagerEventArgs : EventArgs
    {
        public DataContainerManagerEventArgs(IDataContainer dataContainer)
        {
            DataContainer = dataContainer;
        }

        /// <summary>
        /// Assigned once by the constructor; the private setter keeps handlers from swapping the
        /// container.
        /// </summary>
        public IDataContainer DataContainer { get; private set; }
    }
}
