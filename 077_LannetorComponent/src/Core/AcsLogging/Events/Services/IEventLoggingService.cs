/*
 * Event-log counterpart of the alarm service: resource-key messages plus a batch notice for a list
 * of devices now online.
 */
namespace Lannetor.Component.Core.AcsLogging.Events.Services;

public interface IEventLoggingService
{
    Task<bool> SendEventLogAsync(string resourceKey, string? telemetryMessage = null, object[]? parameters = null, CancellationToken ct = default);

    Task SendDevicesOnlineEventLogAsync(List<string> updatedDevices, CancellationToken ct);
}
