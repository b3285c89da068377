using System;

namespace CA.Core.Hysteresis
{
    /// <summary>
    /// Builds intervals from trigger times given in rising order; safe to call from several threads.
    /// </summary>
    public class IntervalBuilder : IIntervalBuilder
    {
        private readonly TimeSpan hysteresis;
        private readonly object syncRoot = new object();
        private Interval currentInterval;

        /// <summary>
        /// Trigger times up to one second apart belong to one interval.
        /// </summary>
        public IntervalBuilder() : this(TimeSpan.FromSeconds(1))
        {
        }

        public IntervalBuilder(TimeSpan hysteresis)
        {
            this.hysteresis = hysteresis;
        }

        public Interval GetPreviousInterval(DateTime triggerTime)
        {
            lock (syncRoot)
            {
                return AddTriggerTime(triggerTime);
            }
        }

        public Interval GetCurrentInterval()
        {
            lock (syncRoot)
            {
                return currentInterval;
            }
        }

        private Interval AddTriggerTime(DateTime triggerTime)
        {
            if (currentInterval == null)
            {
                currentInterval = new Interval(triggerTime, triggerTime);
                return null;
            }

            if (triggerTime - currentInterval.End <= hysteresis)
            {
                currentInterval = new Interval(currentInterval.Start, triggerTime > currentInterval.End ? triggerTime : currentInterval.End);
                return null;
            }

            var previousInterval = currentInterval;
            currentInterval = new Interval(triggerTime, triggerTime);
            return previousInterval;
        }
    }
}
