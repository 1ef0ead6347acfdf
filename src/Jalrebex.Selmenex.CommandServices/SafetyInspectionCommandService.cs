/*
 * Writes safety inspections, their answers and feature images through the injected connection, and
 * creates or drops the three tables they use. Every method gets the sqlite-net connection from
 * GetConnection and awaits a single call on it. Nothing is cached or checked here, so database
 * errors reach the caller unchanged. Tables must be created before rows are added. Each entity is
 * handled on its own: deleting an inspection here does not delete its answers or images.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class SafetyInspectionCommandService : ISafetyInspectionCommandService
    {
        /// <summary>
        /// Shared by every method; all three entity types go through this one connection.
        /// </summary>
        private readonly ISafetyInspectionConnection _connection;

        public SafetyInspectionCommandService(ISafetyInspectionConnection connection)
        {
            _connection = connection;
        }

        public async Task AddSafetyInspection(SafetyInspection item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        /// <summary>
        /// UpdateAsync finds the row by the entity's primary key. If no row matches, nothing is
        /// written and nothing is inserted, and the returned row count is discarded.
        /// </summary>
        public async Task UpdateSafetyInspection(SafetyInspection item)
        {
            await _connection.GetConnection().UpdateAsync(item);
        }

        public async Task DeleteSafetyInspection(SafetyInspection item)
        {
            // DeleteAsync also matches on the primary key, so the item needs its key set; the
            // other fields are ignored.
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task AddSafetyInspectionAnswer(SafetyInspectionAnswer item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task UpdateSafetyInspectionAnswer(SafetyInspectionAnswer item)
        {
            await _connection.GetConnection().UpdateAsync(item);
        }

        public async Task DeleteSafetyInspectionAnswer(SafetyInspectionAnswer item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task AddFeatureImage(FeatureImage item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task UpdateFeatureImage(FeatureImage item)
        {
            await _connection.GetConnection().UpdateAsync(item);
        }

        public async Task DeleteFeatureImage(FeatureImage item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        /// <summary>
        /// CreateTableAsync creates the table if it is missing and otherwise adds columns newly
        /// mapped on the type, so calling it again leaves existing rows in place.
        /// </summary>
        public async Task CreateSafetyInspectionTable()
        {
            await _connection.GetConnection().CreateTableAsync<SafetyInspection>();
        }

        public async Task CreateSafetyInspectionAnswerTable()
        {
            await _connection.GetConnection().CreateTableAsync<SafetyInspectionAnswer>();
        }

        public async Task CreateFeatureImageTable()
        {
            await _connection.GetConnection().CreateTableAsync<FeatureImage>();
        }

        /// <summary>
        /// Dropping a table removes every stored row of that type; nothing here keeps a copy first.
        /// </summary>
        public async Task DropSafetyInspectionTable()
        {
            await _connection.GetConnection().DropTableAsync<SafetyInspection>();
        }

        public async Task DropSafetyInspectionAnswerTable()
        {
            await _connection.GetConnection().DropTableAsync<SafetyInspectionAnswer>();
        }

        public async Task DropFeatureImageTable()
        {
            await _connection.GetConnection().DropTableAsync<FeatureImage>();
        }
    }
}
