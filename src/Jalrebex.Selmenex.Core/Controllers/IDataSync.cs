using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for making it possible to determine if a sync is needed
    /// </summary>
    public interface IDataSync
    {
        /// <summary>
        /// Check if the local database needs to sync
        /// </summary>
        /// <returns></returns>
        Task<bool> HasOutstandingChangesAsync();
    }
}
