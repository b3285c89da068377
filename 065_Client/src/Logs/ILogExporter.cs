namespace Client.Logs;

using System.Collections.Generic;
using System.Threading.Tasks;
using Client.Logs.Data;
using System.Windows;
using System.Threading;

/// <summary>
/// Exports logs to a path with optional group, user and category fields, and can ask to open the
/// export folder.
/// </summary>
public interface ILogExporter
{
    Task ExportLogListAsync(string path, bool includeLogGroup, bool includeUser, bool includeCategory,
        IEnumerable<LogModelBase> logs, CancellationToken ct);

    void AskOpenExportFolder(Window owner, string path);
}
