/*
 * Changes close call records, their hazard images and their feature LSR rows in SQLite through the
 * connection that the injected CloseCallConnection supplies. Each method awaits one sqlite-net
 * call that creates or drops a table or adds, updates or deletes a row. The class has no query
 * methods; it changes only data and schema.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using SQLite;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class CloseCallCommandService : ICloseCallCommandService
    {
        private readonly ICloseCallConnection _connection;

        public CloseCallCommandService(ICloseCallConnection connection)
        {
            _connection = connection;
        }

        public async Task AddCloseCall(CloseCall item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task AddHazardImage(HazardImage item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task CreateCloseCallTable()
        {
            // CreateTableAsync keeps an existing table and its rows and only adds columns that are
            // missing, so calling it again is harmless.
            await _connection.GetConnection().CreateTableAsync<CloseCall>();
        }

        public async Task CreateHazardImageTable()
        {
            await _connection.GetConnection().CreateTableAsync<HazardImage>();
        }

        public async Task DeleteCloseCall(CloseCall item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }
        public async Task DeleteHazardImage(HazardImage item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }
        public async Task DropCloseCallTable()
        {
            // Dropping the table deletes every close call row. AddCloseCall then fails until
            // CreateCloseCallTable runs again.
            await _connection.GetConnection().DropTableAsync<CloseCall>();
        }

        public async Task DropHazardImageTable()
        {
            await _connection.GetConnection().DropTableAsync<HazardImage>();
        }
        public async Task UpdateCloseCall(CloseCall item)
        {
            // The row is matched by primary key, so an item that was never inserted leaves the
            // table unchanged.
            await _connection.GetConnection().UpdateAsync(item);
        }

        public async Task UpdateHazardImage(HazardImage item)
        {
            await _connection.GetConnection().UpdateAsync(item);
        }

        public async Task AddFeatureLsr(FeatureLsr item)
        {
            // Feature LSR rows are written through the close call connection, so they are stored
            // in whatever database that connection opens.
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task DeleteFeatureLsr(FeatureLsr item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task DropFeatureLsrTable()
        {
            await _connection.GetConnection().DropTableAsync<FeatureLsr>();
        }

        public async Task CreateFeatureLsrTable()
        {
            await _connection.GetConnection().CreateTableAsync<FeatureLsr>();
        }

    }
}
