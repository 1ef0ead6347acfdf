/*
 * Adds, updates and deletes config rows, and creates or drops the table that holds them.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface IConfigCommandService
    {
        Task AddConfig(Config item);
        Task CreateConfigTable();
        Task DeleteConfig(Config item);
        Task DropConfigTable();
        Task UpdateConfig(Config item);
    }
}
