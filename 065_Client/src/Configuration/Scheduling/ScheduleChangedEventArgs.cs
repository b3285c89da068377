/*
 * Event data carrying a single flag, HasChanged, that is set when the object is constructed.
 */
using System;

namespace Client.Configuration.Scheduling
{
    public class ScheduleChangedEventArgs : EventArgs
    {
        public ScheduleChangedEventArgs(bool hasChanged)
        {
            HasChanged = hasChanged;
        }

        public bool HasChanged { get; }
    }
}
