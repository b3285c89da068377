/*
 * Sends one audit log, typed as the base audit DTO, and returns a bool result.
 */
using Lannetor.Component.Core.AcsLogging.AuditLogging.Dto;

namespace Lannetor.Component.Core.AcsLogging.AuditLogging.Clients;

public interface IAuditLoggingClient
{
    Task<bool> SendAuditLogAsync(BaseAuditLogDto auditLog, CancellationToken ct);
}
