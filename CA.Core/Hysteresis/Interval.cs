using System;

namespace CA.Core.Hysteresis
{
    /// <summary>
    /// A closed time interval.
    /// </summary>
    public class Interval
    {
        public Interval(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; }

        public DateTime End { get; }
    }
}
