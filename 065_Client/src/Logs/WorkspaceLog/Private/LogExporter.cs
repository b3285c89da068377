/*
 * Writes log lists or alarm lists to a text file as comma-separated lines, then offers to open the
 * containing folder. The public export methods check their arguments, then run the synchronous
 * writer through TaskEx.Run with the caller's token. Each writer builds the header and every row
 * into one StringBuilder and checks for cancellation before each item. The text is written only
 * after the loop, so a cancelled export leaves the file created but empty. Columns depend on the
 * include flags and on whether more than one server is known; header and rows test the same
 * conditions so the columns line up.
 */
using System.Threading.Tasks;
using System.Windows;
using CA.Core.OS;
using Telvonex.Core.Contracts;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using Client.Common;
using System.IO;
using WindowsClientApi.Common.AlarmHandling;
using Shell = Client.Common.OS.ShellProcess;

namespace Client.Logs.WorkspaceLog.Private
{
    public class LogExporter : ILogExporter
    {
        /// <summary>
        /// Values are appended without quoting, so a comma inside a value reads as an extra column
        /// break.
        /// </summary>
        private const string Separator = ", ";

        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;

        public LogExporter(IViewService viewService, IServerInformationService serverInformationService)
        {
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
        }

        public async Task ExportLogListAsync(
            string path,
            bool includeLogGroup,
            bool includeUser,
            bool includeCategory,
            IEnumerable<LogInfo> logs,
            CancellationToken ct)
        {
            path.RequiresNotNull(nameof(path));
            logs.RequiresNotNull(nameof(logs));

            // The token goes both to the row loop, which stops between items, and to Run.
            await TaskEx.Run(() => ExportLogs(path, includeLogGroup, includeUser, includeCategory, logs, ct), ct);
        }

        public async Task ExportAlarmListAsync(string path, IEnumerable<AlarmInfo> alarms, CancellationToken ct)
        {
            path.RequiresNotNull(nameof(path));
            alarms.RequiresNotNull(nameof(alarms));

            await TaskEx.Run(() => ExportAlarms(path, alarms, ct), ct);
        }

        /// <summary>
        /// Asks whether to open the export's folder. On Yes, the directory part of path is opened
        /// through the shell helper, which gets the owner and a failure message.
        /// </summary>
        public void AskOpenExportFolder(Window owner, string path)
        {
            MessageBoxResult result = viewService.ShowMessageBox(owner, Properties.Resources.Export_ExportFinished, Properties.Resources.Export, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            if (result == MessageBoxResult.Yes)
            {
                Shell.Start(Path.GetDirectoryName(path), owner, Properties.Resources.FailedBrowsing, Properties.Resources.Export);
            }
        }

        private void ExportLogs(string path,
            bool includeLogGroup,
            bool includeUser,
            bool includeCategory, IEnumerable<LogInfo> logs,
            CancellationToken ct)
        {
            // StreamWriter creates or overwrites the file at once, before any row is built.
            using (TextWriter textWriter = new StreamWriter(path))
            {
                // The whole export is collected in memory and written in a single call at the end.
                var stringBuilder = new StringBuilder();
                stringBuilder.Append(Properties.Resources.ExportLogs_Time);
                // Header order is time, log group, category, description, the three user columns,
                // then server. With only includeCategory set and one server, the header has three
                // columns: time, category, description.
                if (includeLogGroup)
                {
                    stringBuilder.Append(Separator);
                    stringBuilder.Append(Properties.Resources.ExportLogs_LogGroupType);
                }

                if (includeCategory)
                {
                    stringBuilder.Append(Separator);
                    stringBuilder.Append(Properties.Resources.ExportLogs_Category);
                }

                stringBuilder.Append(Separator);
                stringBuilder.Append(Properties.Resources.ExportLogs_Description);
                // The user flag adds three columns at once: user, computer and Windows user.
                if (includeUser)
                {
                    stringBuilder.Append(Separator);
                    stringBuilder.Append(Properties.Resources.ExportLogs_User);
                    stringBuilder.Append(Separator);
                    stringBuilder.Append(Properties.Resources.ExportLogs_Computer);
                    stringBuilder.Append(Separator);
                    stringBuilder.Append(Properties.Resources.ExportLogs_Windows_User);
                }

                // HasMoreThanOneServer is read again for every row, so the header and the rows
                // depend on it giving the same answer throughout.
                if (serverInformationService.HasMoreThanOneServer)
                {
                    stringBuilder.Append(Separator);
                    stringBuilder.Append(Properties.Resources.ExportLogs_Server);
                }

                stringBuilder.Append(textWriter.NewLine);
                foreach (var log in logs)
                {
                    // Checked before each row, so a cancellation throws inside the loop and
                    // nothing reaches the file.
                    ct.ThrowIfCancellationRequested();

                    LogInfo logInfo = log;
                    // Row fields follow the header order exactly; any column added to the header
                    // needs the same condition here.
                    stringBuilder.Append(logInfo.LocalTimestamp);
                    if (includeLogGroup)
                    {
                        stringBuilder.Append(Separator);
                        stringBuilder.Append(logInfo.LogGroupType);
                    }

                    if (includeCategory)
                    {
                        stringBuilder.Append(Separator);
                        stringBuilder.Append(logInfo.Category);
                    }

                    stringBuilder.Append(Separator);
                    stringBuilder.Append(logInfo.Description);
                    if (includeUser)
                    {
                        stringBuilder.Append(Separator);
                        stringBuilder.Append(logInfo.UserName);
                        stringBuilder.Append(Separator);
                        stringBuilder.Append(logInfo.ComputerName);
                        stringBuilder.Append(Separator);
                        stringBuilder.Append(logInfo.WindowsUser);
                    }

                    if (serverInformationService.HasMoreThanOneServer)
                    {
                        stringBuilder.Append(Separator);
                        stringBuilder.Append(logInfo.ServerName);
                    }

                    stringBuilder.Append(textWriter.NewLine);
                }

                // WriteLine adds one more line break after the last row's own, so the file ends
                // with an empty line.
                textWriter.WriteLine(stringBuilder);
            }
        }

        /// <summary>
        /// Follows the same pattern as ExportLogs, with a fixed layout of time, title and
        /// description plus the optional server column. The title is taken from UITitle.
        /// </summary>
        private void ExportAlarms(string path, IEnumerable<AlarmInfo> alarms, CancellationToken ct)
        {
            using (TextWriter textWriter = new StreamWriter(path))
            {
                var stringBuilder = new StringBuilder();
                stringBuilder.Append(Properties.Resources.ExportLogs_Time);
                stringBuilder.Append(Separator);
                stringBuilder.Append(Properties.Resources.ExportLogs_Title);
                stringBuilder.Append(Separator);
                stringBuilder.Append(Properties.Resources.ExportLogs_Description);
                if (serverInformationService.HasMoreThanOneServer)
                {
                    stringBuilder.Append(Separator);
                    stringBuilder.Append(Properties.Resources.ExportLogs_Server);
                }

                stringBuilder.Append(textWriter.NewLine);
                foreach (var alarm in alarms)
                {
                    ct.ThrowIfCancellationRequested();

                    AlarmInfo alarmInfo = alarm;
                    stringBuilder.Append(alarmInfo.LocalTimestamp);
                    stringBuilder.Append(Separator);
                    stringBuilder.Append(alarmInfo.UITitle);
                    stringBuilder.Append(Separator);
                    stringBuilder.Append(alarmInfo.Description);
                    if (serverInformationService.HasMoreThanOneServer)
                    {
                        stringBuilder.Append(Separator);
                        stringBuilder.Append(alarmInfo.ServerName);
                    }

                    stringBuilder.Append(textWriter.NewLine);
                }

                textWriter.WriteLine(stringBuilder);
            }
        }
    }
}
