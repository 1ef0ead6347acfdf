/*
 * Manages the profile table and its rows through the connection from the injected
 * ProfileConnection. Unlike the other updates, UpdateProfile writes the row whether or not it
 * already exists.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class ProfileCommandService : IProfileCommandService
    {
        private readonly IProfileConnection _connection;

        public ProfileCommandService(IProfileConnection connection)
        {
            _connection = connection;
        }

        public async Task AddProfile(Profile item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task CreateProfileTable()
        {
            await _connection.GetConnection().CreateTableAsync<Profile>();
        }

        public async Task DeleteProfile(Profile item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task DropProfileTable()
        {
            // This deletes every stored profile row along with the table.
            await _connection.GetConnection().DropTableAsync<Profile>();
        }
        /// <summary>
        /// INSERT OR REPLACE replaces an existing row with the same primary key as a whole. Any
        /// field left unset on the item overwrites the stored value rather than keeping it.
        /// </summary>
        public async Task UpdateProfile(Profile item)
        {
            // Sign-out drops the table, so the next save has no row to update.
            await _connection.GetConnection().InsertOrReplaceAsync(item);
        }
    }
}
