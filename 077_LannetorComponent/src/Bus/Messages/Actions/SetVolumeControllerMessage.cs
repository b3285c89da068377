/*
 * Bus message that carries a volume controller id and the volume to set. ToString prints both.
 */
namespace Lannetor.Component.Bus.Messages.Actions;

public record SetVolumeControllerMessage
{
    public required string VolumeControllerId { get; init; }
    public required double Volume { get; init; }

    public override string ToString() => $"Volume controller id: {VolumeControllerId}, Volume: {Volume}";
}
