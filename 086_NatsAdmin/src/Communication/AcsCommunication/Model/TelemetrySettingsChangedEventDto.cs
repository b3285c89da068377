/*
 * Holds the enabled flag of a telemetry settings change event, filled in by deserialization.
 */
namespace NatsAdmin.Communication.AcsCommunication.Model;

#pragma warning disable CA1812 // Avoid uninstantiated internal classes. This class is used by deserialization and is required to be mutable.
internal class TelemetrySettingsChangedEventDto
{
    public bool IsEnabled { get; init; }
}
