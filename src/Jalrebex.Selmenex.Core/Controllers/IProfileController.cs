using Jalrebex.Selmenex.Domain.Sqlite;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for the Profile
    /// </summary>
    public interface IProfileController
    {
        /// <summary>
        /// Returns the single stored profile for this device.
        /// </summary>
        Task<Profile> Get();
        Task Save(Profile item);
        /// <summary>
        /// Removes the stored profile.
        /// </summary>
        Task ClearDown();
    }
}
