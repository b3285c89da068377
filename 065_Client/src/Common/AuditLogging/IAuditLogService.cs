using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos;

namespace Client.Common.AuditLogging
{
    /// <summary>
    /// Sends audit log entries to a server.
    /// </summary>
    public interface IAuditLogService
    {
        /// <summary>
        /// Posts audit log messages to server.
        /// Exceptions are handled by the AuditLogService and not rethrown.<br />
        /// Exception are logged to the normal logging service.<br />
        /// For performance reasons it is OK to call this method and not await it.
        /// </summary>
        void PostAuditLog(ServerId serverId, params AddAuditLogDto[] logEntries);

        /// <summary>
        /// Sends the entries as user-triggered log entries of the server.
        /// </summary>
        void PostAuditLog(ServerId serverId, System.Collections.Generic.IList<AddLogObject> logObjects);

        /// <summary>
        /// One user-triggered entry of the given type, with its arguments (key and value pairs).
        /// </summary>
        void PostAuditLog(ServerId serverId, System.DateTime timestamp, int? loggedObjectId, WindowsClientApi.Common.LogHandling.Dtos.LogType logType, params object[] args);

        /// <summary>
        /// One user-triggered entry of the given detailed type and category, with its arguments.
        /// </summary>
        void PostAuditLog(ServerId serverId, System.DateTime timestamp, int? loggedObjectId, WindowsClientApi.Common.LogHandling.Dtos.DetailedLogType detailedLogType, WindowsClientApi.Common.LogHandling.Dtos.LogCategoryType logCategoryType, params object[] args);
    }
}
