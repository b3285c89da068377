namespace CollectorService.Common;

/// <summary> Factory to be able to mock stopwatch properly without inheriting and breaking other tests.</summary>
public interface IStopwatchFactory
{
    /// <summary> Starts a new stopwatch.</summary>
    IStopwatch StartNew();
}
