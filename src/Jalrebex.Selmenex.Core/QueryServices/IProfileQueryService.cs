/*
 * Declares asynchronous Profile reads: a single profile taking no argument, all profile items, and
 * one item looked up by int id or by username string.
 */
using System.Collections.Generic;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Profile queryservice
    /// </summary>
    public interface IProfileQueryService
    {
        Task<Profile> GetProfile();
        Task<List<Profile>> GetProfileItems();
        Task<Profile> GetProfileItemById(int id);
        Task<Profile> GetProfileItemByUsername(string username);
    }
}
