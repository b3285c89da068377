using System;

namespace Telvonex.UI.Modules.Progress
{
    /// <summary>
    /// Progress for a task that reports none: the value moves toward 100 % without reaching it, about two thirds of
    /// the way in the expected time, so the bar keeps moving however long the task takes.
    /// </summary>
    public class UncertainProgressFaker
    {
        /// <summary>
        /// The progress in percent after the given time, for a task expected to take the given seconds.
        /// </summary>
        public double GetProgress(TimeSpan elapsed, int expectedSeconds)
        {
            var expected = Math.Max(1, expectedSeconds);
            return 100.0 * (1.0 - Math.Exp(-elapsed.TotalSeconds / expected));
        }
    }
}
