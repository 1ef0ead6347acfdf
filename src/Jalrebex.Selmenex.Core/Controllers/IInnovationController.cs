using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Innovations
    /// <para>
    /// The interface implements <see cref="IDataSync"/>
    /// </para>
    /// </summary>
    public interface IInnovationController :
        IDataSync
    {
        /// <summary>
        /// Looks up one Innovation by its local integer id.
        /// </summary>
        Task<Innovation> GetById(int id);
        Task<List<Innovation>> GetAll();

        Task Update(Innovation item);
        Task Add(Innovation item);
        Task Delete(Innovation item);
        /// <summary>
        /// Clears every local Innovation, whether or not HasOutstandingChangesAsync still reports
        /// it as unsynced.
        /// </summary>
        Task ClearDown();
    }
}
