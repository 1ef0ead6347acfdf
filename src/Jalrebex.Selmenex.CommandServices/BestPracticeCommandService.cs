/*
 * Gives callers one place to manage best practice records, their feature images and their feature
 * LSR rows in SQLite: creating and dropping tables, inserting, updating and deleting rows, and
 * querying. Each method gets a connection from the injected BestPracticeConnection and awaits one
 * sqlite-net call, so any SQLite error reaches the caller as an exception. A table must be created
 * before its rows are added or queried, and dropping a table removes all of its rows.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using SQLite;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class BestPracticeCommandService : IBestPracticeCommandService
    {
        /// <summary>
        /// GetConnection is called on this in every method; the service never keeps a connection of
        /// its own.
        /// </summary>
        private readonly IBestPracticeConnection _connection;

        public BestPracticeCommandService(IBestPracticeConnection connection)
        {
            _connection = connection;
        }

        public async Task AddBestPractice(BestPractice item)
        {
            // The inserted row count that InsertAsync returns is discarded. Inserting into a table
            // that has not been created yet fails with a SQLite error.
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task AddFeatureImage(FeatureImage item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task CreateBestPracticeTable()
        {
            // If the table already exists, sqlite-net adds any columns the type has gained and
            // leaves existing rows in place, so this can run again without losing data.
            await _connection.GetConnection().CreateTableAsync<BestPractice>();
        }

        public async Task CreateFeatureImageTable()
        {
            await _connection.GetConnection().CreateTableAsync<FeatureImage>();
        }

        public async Task DeleteBestPractice(BestPractice item)
        {
            // The row is found by the item's primary key, so the other fields of the item do not
            // need to match the stored row.
            await _connection.GetConnection().DeleteAsync(item);
        }
        public async Task DeleteFeatureImage(FeatureImage item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }
        public async Task DropBestPracticeTable()
        {
            await _connection.GetConnection().DropTableAsync<BestPractice>();
        }

        public async Task DropFeatureImageTable()
        {
            await _connection.GetConnection().DropTableAsync<FeatureImage>();
        }

        /// <summary>
        /// The returned query is lazy: nothing runs against the database until the caller awaits a
        /// method on it, such as ToListAsync.
        /// </summary>
        public AsyncTableQuery<BestPractice> BestPractices()
        {
            return _connection.GetConnection().Table<BestPractice>();
        }

        public async Task UpdateBestPractice(BestPractice item)
        {
            // The row is matched by primary key. If no row has that key, nothing is written and no
            // error is raised.
            await _connection.GetConnection().UpdateAsync(item);
        }

        public AsyncTableQuery<FeatureImage> FeatureImages()
        {
            return _connection.GetConnection().Table<FeatureImage>();
        }

        public async Task UpdateFeatureImage(FeatureImage item)
        {
            await _connection.GetConnection().UpdateAsync(item);
        }

        public AsyncTableQuery<FeatureLsr> FeatureLsrs()
        {
            return _connection.GetConnection().Table<FeatureLsr>();
        }
        public async Task AddFeatureLsr(FeatureLsr item)
        {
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
