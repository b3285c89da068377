namespace Client.Logs.WorkspaceLog.Private.UI
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Application.Settings;
    using Microsoft.Win32;
    using Properties;
    using Telvonex.Core.Logging;

    /// <summary>
    /// View model for the audit list. Exports every row shown in the list to a text file.
    /// </summary>
    internal class AuditListControlViewModel : ViewModelBase
    {
        public AuditListControlViewModel(IGeneralUserSettings generalUserSettings, IProgressService progressService, ILogExporter logExporter)
        {
            this.generalUserSettings = generalUserSettings;
            this.progressService = progressService;
            this.logExporter = logExporter;
            ExportAuditsCommand = new RelayCommandAsync(ExecuteExportAuditsAsync);
        }

        readonly IGeneralUserSettings generalUserSettings;

        readonly IProgressService progressService;

        readonly ILogExporter logExporter;

        /// <summary>
        /// Action to be performed when export audits button is pressed.
        /// </summary>
        public ICommand ExportAuditsCommand { get; private set; }

        /// <summary>
        /// Execute when export audit button is clicked, ask user where to save
        /// the file and then start the export task.
        /// </summary>
        private async Task ExecuteExportAuditsAsync()
        {
            Log.Info("ControlEvent - export audits clicked");

            var sfd = new SaveFileDialog
            {
                // Initialize the directory, file name and file type.
                InitialDirectory = generalUserSettings.ExportLogsPath,
                FileName = Resources.AuditExportDefaultName + ".txt",
                DefaultExt = "txt",
                Filter = Resources.FileFilter_TextFiles + "|*.txt|" + Resources.FileFilter_All_Files + "|*.*",
                RestoreDirectory = true,
            };

            // Process save file dialog box results
            if (sfd.ShowDialog() ?? false)
            {
                // Save directory for next time the dialog is openend
                generalUserSettings.ExportLogsPath = Path.GetDirectoryName(sfd.FileName);

                // Assumes the view is an AuditListControl. Audit lines include the user but not
                // the category.
                var currentControl = (AuditListControl)View.Element;
                await StartExportLogsTaskAsync(currentControl.ListViewAudits.Items, sfd.FileName, true, false);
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
            // The folder prompt appears only when the progress call returns true, which the lambda
            // does only after the export has completed.
            if (await progressService.ShowProgressAsync(owner, async (model, ct) =>
                {
                    model.Title = Resources.Export;
                    model.Message = Resources.ExportingLogs;
                    model.AddErrorMessage<Exception>(Resources.ExportingLogs_Failed);
                    // Each item must be a LogModel; the cast runs when the export starts, not when
                    // the command is invoked.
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
