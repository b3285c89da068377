namespace CollectorService.Collector;

/// <summary>Handles the otelcol-contrib executable process used for exporting metrics.</summary>
public interface IProcessService
{
    /// <summary>
    ///     Tries to add a child process that will be terminated if the current process is terminated.
    ///     This is to avoid lingering processes without a parent and just to make sure all processes gets cleaned up.
    /// </summary>
    /// <param name="childProcess">The collector executable process.</param>
    public bool TryAddChildProcess(IProcessWrapper childProcess);
}
