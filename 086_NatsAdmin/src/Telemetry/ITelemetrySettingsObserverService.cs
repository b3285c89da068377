using NatsAdmin.Common;

namespace NatsAdmin.Telemetry;

/// <summary>
/// Follows the ACS server's telemetry settings and hands every change to the telemetry service.
/// </summary>
interface ITelemetrySettingsObserverService : ILongRunningService
{
}
