namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Load
    /// </summary>
    public interface ILoadController
    {
        /// <summary>
        /// Loads data from the dataservice
        /// </summary>
        void Load();
    }
}
