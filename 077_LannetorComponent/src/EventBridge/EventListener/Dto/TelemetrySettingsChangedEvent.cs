/*
 * Event payload that says only whether telemetry is enabled.
 */
namespace Lannetor.Component.EventBridge.EventListener.Dto;

public class TelemetrySettingsChangedEvent
{
    public required bool IsEnabled { get; set; }
}
