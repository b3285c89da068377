using System;

namespace CA.Core.Hysteresis
{
    /// <summary>
    /// Joins trigger times, given in rising order, into intervals: a time within the hysteresis of
    /// the current interval's end extends it, a later one closes it and starts the next.
    /// </summary>
    public interface IIntervalBuilder
    {
        /// <summary>
        /// Adds a trigger time; returns the interval it closed, or null while the current one goes on.
        /// </summary>
        Interval GetPreviousInterval(DateTime triggerTime);

        /// <summary>
        /// The interval still open, or null before the first trigger time.
        /// </summary>
        Interval GetCurrentInterval();
    }
}
