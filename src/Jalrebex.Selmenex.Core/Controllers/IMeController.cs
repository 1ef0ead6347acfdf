using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for My user
    /// <para>
    /// .
    /// <list type="">
    /// <see cref="IHaveFeaturesToSyncAsync"/>
    /// </list>
    /// </para>
    /// </summary>
    public interface IMeController
    {
        /// <summary>
        /// True when the current user has any feature records still waiting to sync.
        /// </summary>
        Task<bool> IHaveFeaturesToSyncAsync();
    }
}
