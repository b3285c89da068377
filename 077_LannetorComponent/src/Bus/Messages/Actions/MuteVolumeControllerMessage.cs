/*
 * Carries a volume controller id and a state string, both required and init-only.
 */
namespace Lannetor.Component.Bus.Messages.Actions;

public class MuteVolumeControllerMessage
{
    public required string VolumeControllerId { get; init; }
    public required string State { get; init; }
}
