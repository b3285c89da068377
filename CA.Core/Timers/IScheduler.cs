using System;

namespace CA.Core.Timers
{
    /// <summary>Hands out elements at the time they were scheduled for.</summary>
    public interface IScheduler<T> : IDisposable
    {
        void ScheduleElement(TimeSpan delay, T element);

        /// <summary>Blocks until the next element is due and returns it.</summary>
        T WaitForNextScheduledElement();

        void Stop();
    }
}
