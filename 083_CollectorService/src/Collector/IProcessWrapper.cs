using System.Diagnostics;

namespace CollectorService.Collector;

/// <summary>
///     Process-wrapper containing all relevant properties and methods from <see cref="Process"/> that we need to support our otelcol-contrib process-handling.
///     Created to support splitting some functionality into separate classes and to support testability.
/// </summary>
public interface IProcessWrapper : IDisposable
{
    /// <summary>
    /// Exited is raised only when EnableRaisingEvents is set to true before the process exits.
    /// </summary>
    event EventHandler Exited;
    event DataReceivedEventHandler ErrorDataReceived;
    event DataReceivedEventHandler OutputDataReceived;
    bool EnableRaisingEvents { get; set; }

    bool HasExited { get; }

    int Id { get; }

    /// <summary>
    /// ExitCode is meaningful only after HasExited is true.
    /// </summary>
    int ExitCode { get; }

    nint Handle { get; }

    /// <summary>
    /// StartInfo must be fully set before Start is called; later changes do not affect the running
    /// process.
    /// </summary>
    ProcessStartInfo StartInfo { get; set; }

    StreamReader StandardError { get; }

    StreamReader StandardOutput { get; }

    /// <summary>
    /// The begin-read methods need the matching stream redirected in StartInfo.
    /// </summary>
    void BeginErrorReadLine();

    void Kill(bool waitForExit);

    Task WaitForExitAsync(CancellationToken ct);

    bool WaitForExit(TimeSpan timespan);

    bool Start();

    void BeginOutputReadLine();

    void CancelErrorRead();
}
