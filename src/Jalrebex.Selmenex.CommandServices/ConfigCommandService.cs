/*
 * Creates and drops the Config table and inserts, updates and deletes its rows, each through one
 * awaited sqlite-net call on the connection from the injected ConfigConnection.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class ConfigCommandService : IConfigCommandService
    {
        private readonly IConfigConnection _connection;

        public ConfigCommandService(IConfigConnection connection)
        {
            _connection = connection;
        }

        public async Task AddConfig(Config item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task CreateConfigTable()
        {
            await _connection.GetConnection().CreateTableAsync<Config>();
        }

        public async Task DeleteConfig(Config item)
        {
            // The row is matched by primary key; if no row matches, nothing is removed.
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task DropConfigTable()
        {
            await _connection.GetConnection().DropTableAsync<Config>();
        }

        public async Task UpdateConfig(Config item)
        {
            // This updates only a row that already exists. A new Config has to go through
            // AddConfig, because an update with no matching key stores nothing.
            await _connection.GetConnection().UpdateAsync(item);
        }
    }
}
