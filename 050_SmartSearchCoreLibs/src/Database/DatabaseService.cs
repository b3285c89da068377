/*
 * Opens SQLite connections with pooling turned off, defaulting to read-only mode and to the
 * component's main database file when no source is given. The SQLite version is logged once per
 * instance, on the first successful open.
 */
using Microsoft.Data.Sqlite;
using SmartSearchCore.Libs.Logger;

namespace SmartSearchCore.Libs.Database
{
    public class DatabaseService
    {
        private readonly ILogger<DatabaseService> logger;

        private bool initialized;

        public DatabaseService(ILogger<DatabaseService> logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// The returned connection is already open and belongs to the caller, who must dispose it.
        /// Passing null as dataSource selects Constants.ComponentMainDatabaseFilePath.
        /// </summary>
        public SqliteConnection Connect(string dataSource, SqliteOpenMode mode = SqliteOpenMode.ReadOnly)
        {
            var connectionStringBuilder = new SqliteConnectionStringBuilder
            {
                DataSource = dataSource ?? Constants.ComponentMainDatabaseFilePath,
                Mode = mode,
                Pooling = false
            };

            logger.LogInformation($"Connection string: {connectionStringBuilder}");

            var connection = new SqliteConnection(connectionStringBuilder.ToString());
            connection.Open();

            // Set only after Open succeeds, so a failed first connection leaves the version to be
            // logged on the next attempt.
            if (!initialized)
            {
                logger.LogInformation("SQLite version: " + connection.ServerVersion);
                initialized = true;
            }

            return connection;
        }
    }
}
