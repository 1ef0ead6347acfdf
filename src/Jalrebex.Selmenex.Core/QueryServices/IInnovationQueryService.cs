/*
 * Declares asynchronous innovation reads, a list and a single record by int id, together with
 * IBaseQueryService's Any and Count.
 */
using System.Collections.Generic;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Innovations queryservice
    /// </summary>
    public interface IInnovationQueryService : IBaseQueryService
    {
        Task<List<Innovation>> GetAllMyInnovations();
        Task<Innovation> GetInnovationById(int id);
    }
}
