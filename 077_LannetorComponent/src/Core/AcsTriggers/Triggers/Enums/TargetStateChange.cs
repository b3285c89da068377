/*
 * Target state change options, each carrying a resource key in its Description.
 */
using System.ComponentModel;

namespace Lannetor.Component.Core.AcsTriggers.Triggers.Enums
{
    public enum TargetStateChange
    {
        [Description("Resource.Value.TargetEnabled")]
        TargetEnabled,

        [Description("Resource.Value.TargetDisabled")]
        TargetDisabled,

        [Description("Resource.Value.AnyChange")]
        AnyChange,

        /// <summary>
        /// NotSet has value 3, so an uninitialized field defaults to 0, which is TargetEnabled and
        /// not NotSet.
        /// </summary>
        [Description("Resource.Value.NotSet")]
        NotSet
    }
}
