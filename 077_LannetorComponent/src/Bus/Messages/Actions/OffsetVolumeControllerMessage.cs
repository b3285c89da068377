/*
 * Carries a volume controller id and a required numeric offset, both init-only.
 */
namespace Lannetor.Component.Bus.Messages.Actions;

public class OffsetVolumeControllerMessage
{
    public required string VolumeControllerId { get; init; }
    public required double Offset { get; init; }
}
