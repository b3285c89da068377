/*
 * Target connection change values, each tagged with a resource key in its Description attribute.
 */
using System.ComponentModel;

namespace Lannetor.Component.Core.AcsTriggers.Triggers.Enums
{
    public enum TargetConnectionChange
    {
        [Description("Resource.Value.Offline")]
        Offline,

        [Description("Resource.Value.Online")]
        Online
    }
}
