/*
 * Manages dust assessments and the dust assessment matrix table through the connection from the
 * injected DustAssessmentConnection. Assessment rows can be added, updated and deleted, while the
 * matrix table can only be created or dropped here. Every method awaits a single sqlite-net call,
 * so failures reach the caller as exceptions.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.CommandServices
{
    public class DustAssessmentCommandService : IDustAssessmentCommandService
    {
        private readonly IDustAssessmentConnection _connection;

        public DustAssessmentCommandService(IDustAssessmentConnection connection)
        {
            _connection = connection;
        }

        public async Task AddDustAssessment(DustAssessment item)
        {
            await _connection.GetConnection().InsertAsync(item);
        }

        public async Task CreateDustAssessmentMatrixTable()
        {
            // The matrix table's columns come from the DustAssessmentMatrix type. If the table
            // already exists, only the missing columns are added.
            await _connection.GetConnection().CreateTableAsync<DustAssessmentMatrix>();
        }

        public async Task CreateDustAssessmentTable()
        {
            await _connection.GetConnection().CreateTableAsync<DustAssessment>();
        }

        public async Task DeleteDustAssessment(DustAssessment item)
        {
            await _connection.GetConnection().DeleteAsync(item);
        }

        public async Task DropDustAssessmentMatrixTable()
        {
            // This removes the matrix table together with all of its rows;
            // CreateDustAssessmentMatrixTable has to run before the table can be used again.
            await _connection.GetConnection().DropTableAsync<DustAssessmentMatrix>();
        }

        public async Task DropDustAssessmentTable()
        {
            await _connection.GetConnection().DropTableAsync<DustAssessment>();
        }
        public async Task UpdateDustAssessment(DustAssessment item)
        {
            // The row is matched by primary key; an unknown key writes nothing.
            await _connection.GetConnection().UpdateAsync(item);
        }
    }
}
