/*
 * Four trigger kinds, used to pick active trigger instances by type.
 */
namespace Lannetor.Component.Core.AcsTriggers.Enums;

public enum TriggerType
{
    VolumeChangedTrigger,
    TargetStateTrigger,
    TargetPlaybackStateTrigger,
    TargetConnectionTrigger
}
