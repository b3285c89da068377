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
    }
}
