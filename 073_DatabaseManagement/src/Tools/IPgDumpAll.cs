using DatabaseManagement.Connection;

namespace DatabaseManagement.Tools;

internal interface IPgDumpAll
{
    /// <summary>
    /// Dumps roles and tablespaces as SQL; inputStreamAction reads the output lines. Returns the
    /// exit code.
    /// </summary>
    Task<int> ExecuteAsync(IDatabaseConnectionInfo databaseConnectionInfo, Func<IProcessOutputLineStreamer, Task> inputStreamAction, CancellationToken ct);
}
