/*
 * Exports log and alarm lists to a path asynchronously with cancellation; the log export can
 * include group, user and category fields, and a window-owned prompt covers the export folder.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Client.Logs.WorkspaceLog
{
    public interface ILogExporter
    {
        Task ExportLogListAsync(string path, bool includeLogGroup, bool includeUser, bool includeCategory, IEnumerable<LogInfo> logs, CancellationToken ct);
        Task ExportAlarmListAsync(string path, IEnumerable<AlarmInfo> alarms, CancellationToken ct);
        void AskOpenExportFolder(Window owner, string path);
    }
}
