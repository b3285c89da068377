/*
 * Provides the client's diagnostics actions. It fetches a server or client configuration sheet
 * into a timestamped HTML file in the temp folder and opens that file through the shell only when
 * the fetch returns true. It also collects a system report after the user confirms the report
 * dialog. The injected Process.ISystemReport produces the sheets and reports. This class picks the
 * paths, shows the dialog through the view service and passes the dialog's choices on.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CA.Core.FileSystem;
using Client.Application.DiagnosticsReport.Private.UI;
using Client.Common.OS;
using Client.Properties;
using Telvonex.UI.Mvvm;
using CA.Core.IO;

namespace Client.Application.DiagnosticsReport.Private
{
    public class CreateSystemReport : ICreateSystemReport
    {
        private readonly Process.ISystemReport systemReport;
        private readonly IViewService viewService;
        /// <summary>
        /// Factory that builds a new dialog view model for a given file name prefix, so each report
        /// request starts from fresh dialog state.
        /// </summary>
        private readonly Func<string, ISystemReportDialogViewModel> systemReportDialogViewModelProvider;

        public CreateSystemReport(Process.ISystemReport systemReport, IViewService viewService, Func<string, ISystemReportDialogViewModel> systemReportDialogViewModelProvider)
        {
            this.systemReport = systemReport;
            this.viewService = viewService;
            this.systemReportDialogViewModelProvider = systemReportDialogViewModelProvider;
        }

        public async Task GetAndDisplayServerConfigurationSheetAsync(Window owner, string fileNamePrefix, ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.Requires(!string.IsNullOrEmpty(fileNamePrefix));

            var configurationSheet = GetConfigurationSheetPath(fileNamePrefix);

            // The sheet is opened only when the report service returns true; on false nothing is
            // displayed.
            if (await systemReport.GetServerConfigurationSheetAsync(owner, serverId, configurationSheet))
            {
                DisplayConfigurationSheet(owner, configurationSheet);
            }
        }

        public async Task GetAndDisplayClientConfigurationSheetAsync(Window owner, string fileNamePrefix)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.Requires(!string.IsNullOrEmpty(fileNamePrefix));

            var configurationSheet = GetConfigurationSheetPath(fileNamePrefix);

            if (await systemReport.GetClientConfigurationSheetAsync(owner, configurationSheet))
            {
                DisplayConfigurationSheet(owner, configurationSheet);
            }
        }

        public async Task GetAndSaveSystemReportAsync(IViewModelBase owner, string fileNamePrefix)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.Requires(!string.IsNullOrEmpty(fileNamePrefix));

            // The prefix seeds the view model's proposed file name, which is timestamped anew for
            // each request.
            var systemReportDialogViewModel = this.systemReportDialogViewModelProvider(fileNamePrefix);
            var dialogResult = this.viewService.ShowDialog<SystemReportDialog>(owner, systemReportDialogViewModel);

            // ShowDialog yields a nullable bool, and `is true` treats both false and null as a
            // cancel.
            if (dialogResult is true)
            {
                Log.Debug($"Creating system report '{systemReportDialogViewModel.FileName}' in folder '{systemReportDialogViewModel.FolderPath}'");
                // The OutputFile constructor checks that folder and name combine into a valid
                // path. With CancellationToken.None, this caller cannot cancel the report once it
                // has started.
                await this.systemReport.GetSystemReportAsync(owner, systemReportDialogViewModel.SelectedServerId,
                    new Process.OutputFile(systemReportDialogViewModel.FileName, systemReportDialogViewModel.FolderPath), systemReportDialogViewModel.OpenFolder,
                    systemReportDialogViewModel.IncludeDB, systemReportDialogViewModel.IncludeScreenshot, System.Threading.CancellationToken.None);
            }
        }

        /// <summary>
        /// The timestamp in the name lets repeated requests produce separate files in the temp
        /// folder.
        /// </summary>
        private static string GetConfigurationSheetPath(string prefix)
        {
            var tempFolder = Path.GetTempPath();
            return Path.Combine(tempFolder, PathUtilities.GetTimestampedFileName(prefix, ".html", false));
        }

        private static void DisplayConfigurationSheet(Window owner, string path)
        {
            Parameter.RequiresNotNull(owner);

            // Opens the HTML file with its shell-associated program; the two resource strings are
            // handed to ShellProcess as the error message and title.
            ShellProcess.Start(path, owner, Resources.SystemReport_GetConfigurationSheet_Error_Message, Resources.SystemReport_GetConfigurationSheet_Error_Title);
        }
    }
}
