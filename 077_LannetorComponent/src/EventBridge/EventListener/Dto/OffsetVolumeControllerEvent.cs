/*
 * Pairs a volume controller id with a required double offset.
 */
namespace Lannetor.Component.EventBridge.EventListener.Dto;

public class OffsetVolumeControllerEvent
{
    public required string VolumeControllerId { get; set; }
    public required double Offset { get; set; }
}
