/*
 * Wraps an existing Npgsql connection, with or without a transaction, in a new monitoring session
 * for callers of the ISessionProvider interface.
 */
using Npgsql;
using DatabaseManagement.Connection;

namespace DatabaseManagement.Monitoring
{
    internal class DatabaseMonitoringSessionProvider : ISessionProvider<IDatabaseMonitoringSession>
    {
        public IDatabaseMonitoringSession Create(NpgsqlConnection connection)
        {
            return new DatabaseMonitoringSession(connection);
        }

        /// <summary>
        /// This overload passes the transaction along so the session can run inside it.
        /// </summary>
        public IDatabaseMonitoringSession Create(NpgsqlConnection connection, NpgsqlTransaction transaction)
        {
            return new DatabaseMonitoringSession(connection, transaction);
        }
    }
}
