/*
 * Forwards each IStopwatch member to one Stopwatch; Elapsed keeps growing until Stop and
 * accumulates across restarts.
 */
using System.Diagnostics;

namespace CollectorService.Common;

internal class StopwatchWrapper : IStopwatch
{
    private readonly Stopwatch stopwatch = new Stopwatch();

    public void Start()
    {
        this.stopwatch.Start();
    }

    public void Stop()
    {
        this.stopwatch.Stop();
    }

    public TimeSpan Elapsed => this.stopwatch.Elapsed;
}
