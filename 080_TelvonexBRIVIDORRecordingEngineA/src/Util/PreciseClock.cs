/*
 * Gives wall-clock time by adding Stopwatch elapsed time to one DateTime.Now reading, so
 * successive values never go backwards and ignore later system clock changes.
 */
using System;
using System.Diagnostics;

namespace Telvonex.Brividor.RecordingEngineAmp.Util
{
    internal class PreciseClock
    {
        System.DateTime startTime;
        System.Diagnostics.Stopwatch stopWatch;

        internal PreciseClock()
        {
            this.stopWatch = new Stopwatch();
            this.startTime = System.DateTime.Now;
            this.stopWatch.Start();
        }
        internal DateTime Now
        {
            get
            {
                return this.startTime + this.stopWatch.Elapsed;
            }
        }
    }
}
