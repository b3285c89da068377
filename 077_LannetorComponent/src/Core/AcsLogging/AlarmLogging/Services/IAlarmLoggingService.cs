/*
 * Service contract for alarm logs built from a resource key, plus a batch alarm for a list of
 * devices gone offline.
 */
namespace Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;

public interface IAlarmLoggingService
{
    Task<bool> SendAlarmLogAsync(string resourceKey, string? telemetryMessage = null, object[]? parameters = null, CancellationToken ct = default);

    Task SendDevicesOfflineAlarmLogAsync(List<string> updatedDevices, CancellationToken ct);
}
