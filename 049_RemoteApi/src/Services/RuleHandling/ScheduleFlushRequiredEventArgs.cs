using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <summary>
    /// Event arguments signalling that the schedules must be flushed.
    /// </summary>
    [DataContract]
    public class ScheduleFlushRequiredEventArgs : ServerEventArgs
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ScheduleFlushRequiredEventArgs" /> type
        /// </summary>
        public ScheduleFlushRequiredEventArgs()
        {}
    }
}
