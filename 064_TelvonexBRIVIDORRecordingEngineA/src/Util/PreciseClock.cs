using System;
using System.Diagnostics;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Util
{
    /// <summary>
    /// DateTime.Now at construction plus Stopwatch elapsed time gives finer timestamps than
    /// DateTime.Now alone and does not jump when the wall clock changes.
    /// </summary>
    class PreciseClock
    {
        DateTime startTime;
        Stopwatch stopWatch;

        internal PreciseClock()
        {
            // Start the stop watch to be precise on the time at start of test
            stopWatch = new Stopwatch();

            startTime = DateTime.Now;
            stopWatch.Start();
        }

        internal DateTime Now
        {
            // For example, a start at 10:00:00.000 with 1.5 s elapsed gives 10:00:01.500.
            get { return startTime.Add(stopWatch.Elapsed); }
        }
    }
}
