/*
 * Monitoring-specific database entry point: it passes the session provider, connection provider
 * and name-to-connection-info function unchanged to the Database base typed with
 * IDatabaseMonitoringSession, and adds no members of its own.
 */
using DatabaseManagement.Connection;

namespace DatabaseManagement.Monitoring
{
    internal class DatabaseMonitoring : Database<IDatabaseMonitoringSession>, IDatabaseMonitoring
    {
        public DatabaseMonitoring(ISessionProvider<IDatabaseMonitoringSession> sessionProvider, 
                                  IDatabaseConnectionProvider databaseConnectionProvider,
                                  Func<string, IDatabaseConnectionInfo> databaseConnectionInfoProvider) 
            : base(sessionProvider, databaseConnectionProvider, databaseConnectionInfoProvider)
        {
        }
    }
}
