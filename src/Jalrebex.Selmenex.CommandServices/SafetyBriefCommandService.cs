/*
 * Manages safety briefs, their feature images and their feature LSR rows in SQLite through the
 * connection from the injected SafetyBriefConnection. Tables can be created and dropped, and rows
 * added and deleted; only safety briefs can also be updated. Each method awaits one sqlite-net
 * call, so errors reach the caller.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class SafetyBriefCommandService : ISafetyBriefCommandService
    {
        private readonly ISafetyBriefConnection _connection;

        public SafetyBriefCommandService(ISafetyBriefConnection connection)
        {
            _connection = connection;
        }

        public async Task AddSafetyBrief(SafetyBrief item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task AddFeatureImage(FeatureImage item)
        {
            // Feature images written here go through the safety brief connection, so they are
            // stored in whatever database that connection opens.
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task CreateSafetyBriefTable()
        {
            await _connection.GetConnection().CreateTableAsync<SafetyBrief>();
        }

        public async Task CreateFeatureImageTable()
        {
            await _connection.GetConnection().CreateTableAsync<FeatureImage>();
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
            // An existing table is kept; only the columns it is missing are added.
            await _connection.GetConnection().CreateTableAsync<FeatureLsr>();
        }

        public async Task DeleteSafetyBrief(SafetyBrief item)
        {
            // The row is matched by primary key; if no row matches, nothing is removed and no
            // error is raised.
            await _connection.GetConnection().DeleteAsync(item);
        }
        public async Task DeleteFeatureImage(FeatureImage item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }
        public async Task DropSafetyBriefTable()
        {
            await _connection.GetConnection().DropTableAsync<SafetyBrief>();
        }

        public async Task DropFeatureImageTable()
        {
            // This drops the feature image table with all of its rows in the database this
            // connection opens.
            await _connection.GetConnection().DropTableAsync<FeatureImage>();
        }
        public async Task UpdateSafetyBrief(SafetyBrief item)
        {
            // This changes only an existing row with the same primary key; an unsaved brief has to
            // go through AddSafetyBrief.
            await _connection.GetConnection().UpdateAsync(item);
        }
    }
}
