using System.Collections.Generic;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Close Calls
    /// <para>
    /// The interface implements <see cref="IDataSync"/>
    /// And an additional method to delete all LSR's for a Close Call using the <see cref="DeleteAllLsrsForParent(int)"/>
    /// </para>
    /// </summary>
    public interface ICloseCallController :
        IDataSync
    {
        /// <summary>
        /// The id is the Close Call's own key; the image and LSR lookups below take the parent
        /// Close Call id instead.
        /// </summary>
        Task<CloseCall> GetById(int id);
        Task<List<CloseCall>> GetAll();
        Task Update(CloseCall item);
        Task Add(CloseCall item);
        Task Delete(CloseCall item);

        Task<HazardImage> GetImage(int id);
        /// <summary>
        /// Takes the parent Close Call id and returns every HazardImage attached to it.
        /// </summary>
        Task<List<HazardImage>> GetAllImagesByCC(int id);
        Task<FeatureLsr> GetFeatureLsrById(int id);
        Task<List<FeatureLsr>> GetAllFeatureLsrsPerCc(int id);
        Task Add(HazardImage item);
        Task Delete(HazardImage item);
        Task Add(FeatureLsr item);
        Task Delete(FeatureLsr item);
        /// <summary>
        /// Takes the parent Close Call id, so all FeatureLsr rows for that Close Call go at once,
        /// not one item.
        /// </summary>
        Task DeleteAllLsrsForParent(int id);
        /// <summary>
        /// Empties the local Close Call store, including records that HasOutstandingChangesAsync
        /// would still report as unsynced.
        /// </summary>
        Task ClearDown();
    }
}
