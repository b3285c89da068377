/*
 * Pairs a volume controller id with a mute state kept as text.
 */
using Lannetor.Component.Shared.Enum;

namespace Lannetor.Component.EventBridge.EventListener.Dto;

public class MuteVolumeControllerEvent
{
    public required string VolumeControllerId { get; set; }
    public required string State { get; set; }
}
