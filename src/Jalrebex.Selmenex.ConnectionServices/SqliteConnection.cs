/*
 * Base for named SQLite connections that checks the name and connection string up front and opens
 * one SQLiteAsyncConnection lazily. GetConnection and Load share the cached field, so whichever
 * runs first creates the connection and later calls reuse it.
 */
using System;
using Jalrebex.Selmenex.Core.ConnectionServices;
using SQLite;

namespace Jalrebex.Selmenex.ConnectionServices
{
    public abstract class SqliteConnection : ISqliteConnection, IConnection<SQLiteAsyncConnection>, ILoad
    {
        private readonly string _connectionString;
        private SQLiteAsyncConnection _sqliteConnection;

        protected SqliteConnection(string name, string connectionString)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Cannot be null empty or whitespace", nameof(name));
            }
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentException("Cannot be null empty or whitespace", nameof(connectionString));
            }

            Name = name;
            _connectionString = connectionString;
        }

        public SQLiteAsyncConnection GetConnection()
        {
            // Creates the connection on the first call only; every later call returns the same
            // cached instance.
            return _sqliteConnection ?? (_sqliteConnection = CreateConnection(_connectionString));
        }

        public void Load()
        {
            // Lets callers open the connection before first use; does nothing once GetConnection
            // has created it.
            if (_sqliteConnection == null)
            {
                _sqliteConnection = CreateConnection(_connectionString);
            }
        }

        private static SQLiteAsyncConnection CreateConnection(string connectionString)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentException("The connection string is missing", nameof(connectionString));
            }

            // The connection string is used as the database path, and true is SQLite-net's
            // storeDateTimeAsTicks flag, so DateTime values are stored as tick counts.
            return new SQLiteAsyncConnection(connectionString, true);
        }

        public string Name { get; private set; }
    }
}
