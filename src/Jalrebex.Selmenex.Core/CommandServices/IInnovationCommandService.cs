/*
 * Adds, updates and deletes innovations, and creates or drops their table; the table must exist
 * before rows are added.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface IInnovationCommandService
    {
        Task AddInnovation(Innovation item);
        Task CreateInnovationTable();
        Task DeleteInnovation(Innovation item);
        Task DropInnovationTable();
        Task UpdateInnovation(Innovation item);
    }
}
