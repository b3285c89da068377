/*
 * Playback type values, each mapped through its Description to a resource key; implicit values 0
 * to 2 follow declaration order.
 */
using System.ComponentModel;

namespace Lannetor.Component.Core.AcsTriggers.Triggers.Enums
{
    public enum TargetPlaybackTypeChange
    {
        [Description("Resource.Value.Announcement")]
        Announcement,

        [Description("Resource.Value.Music")]
        Music,

        [Description("Resource.Value.Paging")]
        Paging
    }
}
