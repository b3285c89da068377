using DatabaseManagement.Backup;
using DatabaseManagement.Connection;

namespace DatabaseManagement.Tools;

internal interface IPgDump
{
    /// <summary>
    /// Dumps one database in pg_dump's custom archive format; inputStreamAction reads the archive
    /// from the tool's standard output. Returns the exit code.
    /// </summary>
    Task<int> ExecuteAsync(IDatabaseConnectionInfo databaseConnectionInfo, Func<Stream, Task> inputStreamAction, CancellationToken ct, Exclude? exclude = null);
}
