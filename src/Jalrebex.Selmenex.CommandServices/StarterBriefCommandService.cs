/*
 * Writes starter briefs, feature images and feature LSR records through the starter brief
 * connection, and creates or drops their tables. Each method awaits one sqlite-net call on the
 * connection returned by GetConnection, so results and exceptions come straight from the database.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class StarterBriefCommandService : IStarterBriefCommandService
    {
        private readonly IStarterBriefConnection _connection;

        public StarterBriefCommandService(IStarterBriefConnection connection)
        {
            _connection = connection;
        }

        public async Task AddStarterBrief(StarterBrief item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task UpdateStarterBrief(StarterBrief item)
        {
            await _connection.GetConnection().UpdateAsync(item);
        }

        /// <summary>
        /// Deleting a brief leaves its images and LSR rows in place; they must be deleted
        /// separately.
        /// </summary>
        public async Task DeleteStarterBrief(StarterBrief item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        /// <summary>
        /// Images and LSR records can only be added or deleted here. Unlike the brief itself, they
        /// have no update method.
        /// </summary>
        public async Task AddFeatureImage(FeatureImage item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task DeleteFeatureImage(FeatureImage item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task AddFeatureLsr(FeatureLsr item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task DeleteFeatureLsr(FeatureLsr item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        /// <summary>
        /// Run the create methods before any add, because inserting into a table that does not
        /// exist fails.
        /// </summary>
        public async Task CreateStarterBriefTable()
        {
            await _connection.GetConnection().CreateTableAsync<StarterBrief>();
        }

        public async Task CreateFeatureImageTable()
        {
            await _connection.GetConnection().CreateTableAsync<FeatureImage>();
        }

        public async Task CreateFeatureLsrTable()
        {
            await _connection.GetConnection().CreateTableAsync<FeatureLsr>();
        }

        public async Task DropStarterBriefTable()
        {
            await _connection.GetConnection().DropTableAsync<StarterBrief>();
        }

        public async Task DropFeatureImageTable()
        {
            await _connection.GetConnection().DropTableAsync<FeatureImage>();
        }

        public async Task DropFeatureLsrTable()
        {
            await _connection.GetConnection().DropTableAsync<FeatureLsr>();
        }
    }
}
