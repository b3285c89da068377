/*
 * Mirrors the alarm service, but each audit call also requires a user token ahead of the resource
 * key.
 */
namespace Lannetor.Component.Core.AcsLogging.AuditLogging.Services;

public interface IAuditLoggingService
{
    Task<bool> SendAuditLogAsync(string userToken, string resourceKey, string? telemetryMessage = null, object[]? parameters = null, CancellationToken ct = default);
}
