/*
 * Manages safety exchanges, their behaviour rows and their feature images in SQLite through the
 * connection from the injected SafetyExchangeConnection. Each method awaits a single sqlite-net
 * call that creates or drops a table, or adds, updates or deletes a row. Exchanges and behaviours
 * can be updated; feature images can only be added or deleted. Each table must be created before
 * its rows are written.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class SafetyExchangeCommandService : ISafetyExchangeCommandService
    {
        private readonly ISafetyExchangeConnection _connection;

        public SafetyExchangeCommandService(ISafetyExchangeConnection connection)
        {
            _connection = connection;
        }

        public async Task AddSafetyExchange(SafetyExchange item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task AddSafetyExchangeBehaviour(SafetyExchangeBehaviour item)
        {
            // Behaviour rows go to their own table, so CreateSafetyExchangeBehaviourTable must
            // have run first.
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task AddFeatureImage(FeatureImage item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task CreateSafetyExchangeBehaviourTable()
        {
            // If the table already exists, its rows stay and only missing columns are added.
            await _connection.GetConnection().CreateTableAsync<SafetyExchangeBehaviour>();
        }

        public async Task CreateSafetyExchangeTable()
        {
            await _connection.GetConnection().CreateTableAsync<SafetyExchange>();
        }

        public async Task CreateFeatureImageTable()
        {
            await _connection.GetConnection().CreateTableAsync<FeatureImage>();
        }

        public async Task DeleteSafetyExchange(SafetyExchange item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task DeleteSafetyExchangeBehaviour(SafetyExchangeBehaviour item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }
        public async Task DeleteFeatureImage(FeatureImage item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }
        public async Task DropSafetyExchangeBehaviourTable()
        {
            // This drops the behaviour table with every row in it. Add calls fail until the table
            // is created again.
            await _connection.GetConnection().DropTableAsync<SafetyExchangeBehaviour>();
        }

        public async Task DropSafetyExchangeTable()
        {
            await _connection.GetConnection().DropTableAsync<SafetyExchange>();
        }

        public async Task DropFeatureImageTable()
        {
            await _connection.GetConnection().DropTableAsync<FeatureImage>();
        }
        public async Task UpdateSafetyExchange(SafetyExchange item)
        {
            await _connection.GetConnection().UpdateAsync(item);
        }

        public async Task UpdateSafetyExchangeBehaviour(SafetyExchangeBehaviour item)
        {
            // The row is matched by primary key; a behaviour that was never inserted is not stored
            // by this.
            await _connection.GetConnection().UpdateAsync(item);
        }
    }
}
