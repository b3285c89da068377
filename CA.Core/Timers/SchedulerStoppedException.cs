using System;

namespace CA.Core.Timers
{
    /// <summary>An element was scheduled, or waited for, on a scheduler that has been stopped.</summary>
    public class SchedulerStoppedException : Exception
    {
        public SchedulerStoppedException()
            : base("The scheduler has been stopped")
        {
        }

        public SchedulerStoppedException(string message)
            : base(message)
        {
        }
    }
}
