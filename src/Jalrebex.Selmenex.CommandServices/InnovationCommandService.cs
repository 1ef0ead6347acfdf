/*
 * Keeps innovation records in SQLite: the table is created or dropped, and rows are inserted,
 * updated or deleted, each through one awaited call on the connection from the injected
 * InnovationConnection.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class InnovationCommandService : IInnovationCommandService
    {
        private readonly IInnovationConnection _connection;

        public InnovationCommandService(IInnovationConnection connection)
        {
            _connection = connection;
        }

        public async Task AddInnovation(Innovation item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task CreateInnovationTable()
        {
            await _connection.GetConnection().CreateTableAsync<Innovation>();
        }

        public async Task DeleteInnovation(Innovation item)
        {
            // The row to delete is found by the item's primary key alone.
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task DropInnovationTable()
        {
            await _connection.GetConnection().DropTableAsync<Innovation>();
        }
        public async Task UpdateInnovation(Innovation item)
        {
            // An item with no stored row for its key is not inserted by this; nothing is written.
            await _connection.GetConnection().UpdateAsync(item);
        }
    }
}
