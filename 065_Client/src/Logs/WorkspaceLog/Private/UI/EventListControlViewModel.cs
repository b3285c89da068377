using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Properties;
using Telvonex.Core.Logging;

namespace Client.Logs.WorkspaceLog.Private.UI
{
    /// <summary>
    /// View model for the event list. Exports every row shown in the list to a text file.
    /// </summary>
    internal class EventListControlViewModel : ViewModelBase
    {
        public EventListControlViewModel(IGeneralUserSettings generalUserSettings, IProgressService progressService, ILogExporter logExporter)
        {
            this.generalUserSettings = generalUserSettings;
            this.progressService = progressService;
            this.logExporter = logExporter;
            ExportEventsCommand = new RelayCommandAsync(ExecuteExportEventsAsync);
        }

        readonly IGeneralUserSettings generalUserSettings;

        readonly IProgressService progressService;

        readonly ILogExporter logExporter;

        /// <summary>
        /// Action to be performed when export event button is pressed.
        /// </summary>
        public ICommand ExportEventsCommand { get; private set; }

        /// <summary>
        /// Execute when export event button is clicked, ask user where to save
        /// the file and then start the export task.
        /// </summary>
        private async Task ExecuteExportEventsAsync()
        {
            Log.Info("ControlEvent - export events clicked");

            var sfd = new SaveFileDialog
            {
                // Initialize the directory, file name and file type.
                InitialDirectory = generalUserSettings.ExportLogsPath,
                FileName = Resources.EventExportDefaultName + ".txt",
                DefaultExt = "txt",
                Filter = Resources.FileFilter_TextFiles + "|*.txt|" + Resources.FileFilter_All_Files + "|*.*",
                RestoreDirectory = true,
            };

            // Process save file dialog box results
            if (sfd.ShowDialog() ?? false)
            {
                // Save directory for next time the dialog is openend
                generalUserSettings.ExportLogsPath = Path.GetDirectoryName(sfd.FileName);

                var currentControl = (EventListControl)View.Element;
                // Assumes the view is an EventListControl. Event lines include the category but
                // not the user, the opposite of the audit export.
                await StartExportLogsTaskAsync(currentControl.ListViewEvents.Items, sfd.FileName, false, true);
            }
        }

        /// <summary>
        /// Start the task of exporting server log (audit or event).
        /// If the logs are successfully exported, ask user if the exported directory will be opened.
        /// </summary>
        private async Task StartExportLogsTaskAsync(IList items, string filePath, bool includeUser, bool includeCategory)
        {
            // Show window while export is in progress.
            Window owner = View.FindOwner();
            // Same as the method of the same name in AuditListControlViewModel; only the flags
            // passed in differ. The folder prompt appears only on a true result.
            if (await progressService.ShowProgressAsync(owner, async (model, ct) =>
                {
                    model.Title = Resources.Export;
                    model.Message = Resources.ExportingLogs;
                    model.AddErrorMessage<Exception>(Resources.ExportingLogs_Failed);
                    // Each item must be a LogModel, otherwise the cast throws during the export.
                    var list = Converter.ToLogInfoList(items.Cast<LogModel>());
                    await logExporter.ExportLogListAsync(filePath, false, includeUser, includeCategory, list, ct);
                    return true;
                }))
            {
                logExporter.AskOpenExportFolder(owner, filePath);
            }
        }
    }
}
