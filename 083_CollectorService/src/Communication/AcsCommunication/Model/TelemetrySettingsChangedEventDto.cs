/*
 * Holds only whether telemetry is enabled, set at initialization.
 */
namespace CollectorService.Communication.AcsCommunication.Model;

internal class TelemetrySettingsChangedEventDto
{
    public bool IsEnabled { get; init; }
}
