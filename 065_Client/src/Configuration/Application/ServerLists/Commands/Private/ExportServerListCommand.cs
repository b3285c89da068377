/*
 * Exports server lists to a file the user picks, as a WPF command. Execute first warns, without
 * stopping, when the lists to be written contain a local server. It then shows a save dialog that
 * starts in the last used export/import folder, hands the file name and optional selected list to
 * the file service, and reports the result in a message box. On success the chosen folder is
 * written back to the settings value that both the export and import dialogs start from. The user
 * may then open that folder through the shell, and Execute does not wait for this.
 */
using System;
using Telvonex.Core.Threading.CrashOnFaulted;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Telvonex.UI.Mvvm;

using Client.Common.Telemetering;
using Client.Configuration.Application.ServerLists.Private.FileParsing;
using Client.Configuration.Application.ServerLists.Private.Utility;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;

using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Telemetry;

namespace Client.Configuration.Application.ServerLists.Commands.Private
{
    internal class ExportServerListCommand : IExportServerListCommand
    {
        private readonly IViewService viewService;
        private readonly IServerListFileService serverListFileService;
        private readonly IServerListService serverListService;
        private readonly IShell shell;
        private readonly IViewModelBase owner;

        /// <summary>
        /// Compared case-insensitively against each entry's address by IsLocalHost.
        /// </summary>
        private static readonly string LocalHostString = "localhost";

        public ExportServerListCommand(
          IViewService viewService,
          IServerListFileService serverListFileService,
          IServerListService serverListService,
          IShell shell,
          IViewModelBase owner)
        {
            this.viewService = viewService;
            this.serverListFileService = serverListFileService;
            this.serverListService = serverListService;
            this.shell = shell;
            this.owner = owner;
        }

        /// <summary>
        /// Forwarding to CommandManager.RequerySuggested lets WPF re-run CanExecute on its own
        /// requery cycles, so the command enables itself once a list or recent connection appears.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - ExportServerLists clicked");
            // A null or non-ServerList parameter makes the warning check all recent connections
            // and every list, and the same null is then passed to the export call. The warning
            // only informs, and the export goes on afterwards.
            WarnIfExportingLocalHost(parameter as ServerList);

            SaveFileDialogSettings fileDialogSettings = GetSaveFileDialogSettings();

            bool? dialogResult = viewService.ShowSaveFileDialog(owner, fileDialogSettings);

            // Both a cancelled dialog (false) and no result (null) end the command here without
            // exporting.
            if (dialogResult != true)
                return;

            // Only ServerListException counts as an export failure here; any other exception
            // leaves Execute uncaught.
            bool success = true;
            try
            {
                serverListFileService.ExportServerListsToFile(fileDialogSettings.FileName, parameter as ServerList);
            }
            catch (ServerListException e)
            {
                Log.Warn("Failed to export server list file to path {0}, {1}",
                    fileDialogSettings.FileName, e.Message);
                success = false;
            }

            if (success)
            {
                // The folder, not the file, is remembered so the next export or import dialog
                // opens in it; e.g. C:\Lists\servers.msl stores C:\Lists.
                string exportFolderPath = System.IO.Path.GetDirectoryName(fileDialogSettings.FileName);
                Client.Properties.Settings.Default.ServerLists_export_import_filepath = exportFolderPath;
                // Regex.Unescape turns escape sequences written in the resource text, such as \n,
                // into real characters before display.
                MessageBoxResult dialogDecision = viewService.ShowMessageBoxWithTelemetry(
                    owner,
                    System.Text.RegularExpressions.Regex.Unescape(Resources.ServerLists_Message_ExportSuccess),
                    Resources.ServerLists_Export_Title,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Information,
                    UserInteractionTelemetryResources.ExportServerLists);
                // The returned task is not awaited but passed to CrashOnFaulted, so Execute
                // returns while the shell call is still running.
                if (dialogDecision == MessageBoxResult.Yes)
                    OpenFolderBrowserAsync(Client.Properties.Settings.Default.ServerLists_export_import_filepath).CrashOnFaulted();
            }
            else
            {
                viewService.ShowMessageBoxWithTelemetry(
                    owner,
                    Resources.ServerLists_Export_List_To_File_Failed,
                    Resources.ServerLists_Export_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.ExportListToFileFailed);
            }
        }

        public bool CanExecute(object parameter)
        {
            // Enabled when at least one server list or recent connection exists; with both empty
            // there is nothing to export.
            return serverListService.ServerListCollection.Any()
                || serverListService.RecentConnectionsList.Any();
        }

        private void WarnIfExportingLocalHost(ServerList selectedServerList)
        {
            // With a selected list only its entries are checked. Otherwise recent connections are
            // checked first, and the nested lists, flattened into one sequence, are checked only
            // if none of the recent connections matched.
            if (selectedServerList != null
                ? selectedServerList.Any(IsLocalHost)
                : serverListService.RecentConnectionsList.Any(IsLocalHost) ||
                  serverListService.ServerListCollection.Flatten().Any(IsLocalHost))
            {
                viewService.ShowMessageBoxWithTelemetry(
                    owner,
                    Resources.ServerLists_Export_Localhost_Warning,
                    Resources.ServerLists_Export_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.ExportLocalHostWarning);
            }
        }

        private static bool IsLocalHost(ServerData data)
        {
            return data.IsUsingLocalServer || string.Compare(data.Address, LocalHostString, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private async System.Threading.Tasks.Task OpenFolderBrowserAsync(string exportFolderPath)
        {
            try
            {
                // Passes the folder path itself as the target to start, with no arguments and a
                // normal window.
                await shell.StartAsync(exportFolderPath, "", System.Diagnostics.ProcessWindowStyle.Normal);
            }
            catch (Win32Exception e)
            {
                Log.Warn("Could not open the folder {0}", exportFolderPath, e.Message);
                viewService.ShowMessageBoxWithTelemetry(
                    owner,
                    Resources.ServerLists_Message_OpenFolderError,
                    Resources.ServerLists_Export_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.CouldNotOpenFolder);
            }
        }

        private static SaveFileDialogSettings GetSaveFileDialogSettings()
        {
            // The starting folder is the last remembered export/import folder, after it passes
            // through GetSafePath.
            string initialDirectory = CA.Core.IO.PathUtilities.GetSafePath(
                Client.Properties.Settings.Default.ServerLists_export_import_filepath);
            string filename = Resources.ServerLists_Export_DefaultFilename;
            // Filter holds two entries, .msl server list files and all files. OverwritePrompt asks
            // before an existing file is replaced, and ValidateNames makes the dialog check the
            // typed name.
            return new SaveFileDialogSettings()
            {
                AddExtension = true,
                Filter = $"{Resources.ServerLists_File_Filter}|*.msl|{Resources.FileFilter_All_Files}|*.*",
                InitialDirectory = initialDirectory,
                FileName = filename,
                OverwritePrompt = true,
                RestoreDirectory = true,
                Title = Resources.ServerLists_Export_Title,
                ValidateNames = true
            };
        }
    }
}
