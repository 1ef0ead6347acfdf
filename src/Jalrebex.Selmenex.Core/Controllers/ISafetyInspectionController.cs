/*
 * Declares the Task-based store contract for safety inspections, their SafetyInspectionAnswer
 * records and their FeatureImage records, each with add, update and delete. It also has list,
 * by-id and to-add reads and the IDataSync change check.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Safety inspections
    /// <para>
    /// The interface implements <see cref="IDataSync"/>
    /// </para>
    /// </summary>
    public interface ISafetyInspectionController :
        IDataSync
    {
        Task<List<SafetyInspection>> GetAll();
        Task<List<SafetyInspection>> GetAllToAdd();
        Task<SafetyInspection> GetById(int id);

        Task Update(SafetyInspection item);
        Task Add(SafetyInspection item);
        Task Delete(SafetyInspection item);
        /// <summary>
        /// Update, Add and Delete are overloaded per entity type, so the declared type of the
        /// argument selects the overload that runs.
        /// </summary>
        Task Update(SafetyInspectionAnswer item);
        Task Add(SafetyInspectionAnswer item);
        Task Delete(SafetyInspectionAnswer item);
        Task Update(FeatureImage item);
        Task Add(FeatureImage item);
        Task Delete(FeatureImage item);
        Task ClearDown();

        Task<List<SafetyInspectionAnswer>> GetAnswersById(int id);
        Task<FeatureImage> GetImageById(int id);
        Task<List<FeatureImage>> GetImagesById(int id);
        Task<List<int>> GetHeadersById(int id);
    }
}
