namespace CollectorService.Collector;

/// <summary>Handles the otelcol-contrib executable process used for exporting metrics.</summary>
public interface ICollectorExecutor
{
    /// <summary>
    ///     Starts a new process, and waits for the process to return within an allowed timeframe.
    ///     If process has reset within this time the collector assumes the .json/.yml/.etc configuration has gone wrong,
    ///     otherwise it is considered to successfully have started the collector.
    /// </summary>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    public Task ExecuteAndWaitForExitAsync(CancellationToken ct);

    /// <summary>Gets the text received from the standard error stream and then clears it.</summary>
    /// <returns>The text received from the standard error stream.</returns>
    public string GetLastErrorTextAndReset();

    /// <summary>
    ///     Gets the exit code of the last process or null if:
    ///     No process has been started, the process has not exited, or the exit code could not be determined.
    ///     The called resets the exit code when getting it.
    /// </summary>
    /// <returns>The process exit code.</returns>
    public int? GetLastExitCodeAndReset();
}
