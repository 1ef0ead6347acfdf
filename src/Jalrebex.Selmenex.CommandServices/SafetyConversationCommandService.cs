/*
 * Stores safety conversations in SQLite: the table is created or dropped, and rows are inserted,
 * updated or deleted, each by one awaited sqlite-net call on the connection from the injected
 * SafetyConversationConnection.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class SafetyConversationCommandService : ISafetyConversationCommandService
    {
        private readonly ISafetyConversationConnection _connection;

        public SafetyConversationCommandService(ISafetyConversationConnection connection)
        {
            _connection = connection;
        }

        public async Task AddSafetyConversation(SafetyConversation item)
        {
            // The insert fails with a SQLite error if CreateSafetyConversationTable has not run or
            // the table has been dropped.
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task CreateSafetyConversationTable()
        {
            await _connection.GetConnection().CreateTableAsync<SafetyConversation>();
        }

        public async Task DeleteSafetyConversation(SafetyConversation item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task DropSafetyConversationTable()
        {
            await _connection.GetConnection().DropTableAsync<SafetyConversation>();
        }
        public async Task UpdateSafetyConversation(SafetyConversation item)
        {
            // The row is matched by primary key; with no matching row, nothing is written.
            await _connection.GetConnection().UpdateAsync(item);
        }
    }
}
