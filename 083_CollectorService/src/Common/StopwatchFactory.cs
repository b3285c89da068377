/*
 * Hands out IStopwatch instances already started, ready for Elapsed or Stop.
 */
namespace CollectorService.Common;

public class StopwatchFactory : IStopwatchFactory
{
    public IStopwatch StartNew()
    {
        var stopwatch = new StopwatchWrapper();
        stopwatch.Start();

        return stopwatch;
    }
}
