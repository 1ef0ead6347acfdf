/*
 * Adds, updates and deletes profile rows and creates or drops the profile table, all
 * asynchronously.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface IProfileCommandService
    {
        Task AddProfile(Profile item);
        Task CreateProfileTable();
        Task DeleteProfile(Profile item);
        Task DropProfileTable();
        Task UpdateProfile(Profile item);
    }
}
