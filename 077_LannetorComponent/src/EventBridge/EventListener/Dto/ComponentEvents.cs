/*
 * Holds parsed events sorted by kind, with one list per event type, so a consumer can handle each
 * kind separately.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lannetor.Component.EventBridge.EventListener.Dto;

[SuppressMessage("Performance", "CA1819:Properties should not return arrays")]
public class ComponentEvents
{
    /// <summary>
    /// Each list is init-only and starts empty. A kind with no events gives an empty list, not
    /// null, and callers can still add to it.
    /// </summary>
    public List<PlayAnnouncementEvent> PlayAnnouncementsEvents { get; init; } = [];
    public List<StopAnnouncementEvent> StopAnnouncementsEvents { get; init; } = [];
    public List<EnableDisableEvent> EnableDisableEvents { get; init; } = [];
    public List<TelemetrySettingsChangedEvent> TelemetrySettingsChangedEvent { get; init; } = [];
    public List<SetVolumeControllerEvent> SetVolumeControllerEvents { get; init; } = [];
    public List<MuteVolumeControllerEvent> MuteVolumeControllerEvents { get; init; } = [];
    public List<OffsetVolumeControllerEvent> OffsetVolumeControllerEvents { get; init; } = [];
}
