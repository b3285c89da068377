namespace CollectorService.Common;

/// <summary> Class to create a wrapper for a Stopwatch to support making some tests better.</summary>
public interface IStopwatch
{
    /// <summary> Resets the Stopwatch and start it.</summary>
    void Start();

    /// <summary> Stops the Stopwatch clock.</summary>
    void Stop();

    /// <summary> Gets the amount of time elapsed.</summary>
    TimeSpan Elapsed { get; }
}
