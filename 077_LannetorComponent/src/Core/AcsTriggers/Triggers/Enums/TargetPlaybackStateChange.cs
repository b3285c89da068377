/*
 * Playback state values for targets, each with a Description holding a resource key; implicit
 * values run 0 to 2 in declared order.
 */
using System.ComponentModel;

namespace Lannetor.Component.Core.AcsTriggers.Triggers.Enums
{
    public enum TargetPlaybackStateChange
    {
        [Description("Resource.Value.PlaybackStopped")]
        PlaybackStopped,

        [Description("Resource.Value.PlaybackStarted")]
        PlaybackStarted,

        [Description("Resource.Value.WhilePlaying")]
        WhilePlaying
    }
}
