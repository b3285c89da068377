/*
 * Imports server lists and pinned certificates from a file the user picks, as a WPF command.
 * ImportServerListAsync shows an open dialog and a confirmation, then runs
 * ImportServerListInternal on a worker thread under the progress service. That method reads the
 * file, replaces the recent connections and server lists, and pins the imported certificates.
 * Known read failures come back as a localized message through an out parameter, which the async
 * method shows after the progress ends. On success the file's folder is remembered in the same
 * settings value the export command uses.
 */
using System;
using Telvonex.Core.Threading.CrashOnFaulted;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using CA.Core.Properties;

using Client.Application.Settings.CertificatePinning;
using Client.Common.Telemetering;
using Client.Configuration.Application.ServerLists.Private.FileParsing;
using Client.Properties;

using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Telemetry;

namespace Client.Configuration.Application.ServerLists.Commands.Private
{
    internal class ImportServerListCommand : IImportServerListCommand
    {
        private readonly IViewService viewService;
        private readonly IServerListService serverListService;
        private readonly IServerListFileService serverListFileService;
        private readonly IProgressService progressService;
        private readonly IViewModelBase owner;
        private readonly ICertificatePinningService certificatePinningService;

        public ImportServerListCommand(
          IViewService viewService,
          IServerListService serverListService,
          IServerListFileService serverListFileService,
          IProgressService progressService,
          IViewModelBase owner,
          ICertificatePinningService certificatePinningService)
        {
            this.viewService = viewService;
            this.serverListService = serverListService;
            this.serverListFileService = serverListFileService;
            this.progressService = progressService;
            this.owner = owner;
            this.certificatePinningService = certificatePinningService;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            // Execute cannot await, so the task goes to CrashOnFaulted and its boolean result is
            // dropped.
            ImportServerListAsync().CrashOnFaulted();
        }

        public bool CanExecute(object parameter)
        {
            // Import is always available, even with no lists, since it is what fills them.
            return true;
        }

        public async Task<bool> ImportServerListAsync()
        {
            Log.Info("ControlEvent - ImportServerLists clicked");

            OpenFileDialogSettings fileDialogSettings = GetOpenFileDialogSettings();
            bool? dialogResult = viewService.ShowOpenFileDialog(owner, fileDialogSettings);
            // Cancelling or closing the dialog returns false before anything is changed.
            if (dialogResult != true)
                return false;

            var dialogDecision = viewService.ShowMessageBoxWithTelemetry(
                owner,
                System.Text.RegularExpressions.Regex.Unescape(Resources.ServerLists_Import_While_Disconnected_Confirmation),
                Resources.ServerLists_Import_Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning,
                UserInteractionTelemetryResources.OverrideServerLists
            );
            // Any answer but Yes returns false; the stored lists are still untouched at this
            // point.
            if (dialogDecision != MessageBoxResult.Yes)
                return false;

            // Captured by the lambda below and written through the worker's out parameter. It is
            // read only after the progress call has been awaited, so the write has finished by
            // then.
            String error = null;

            bool isSuccessful = await progressService.ShowProgressWithTelemetryAsync(owner,
                async (model, ct) =>
            {
                    model.Title = Resources.ServerLists_Import_Title;
                    model.Message = Resources.ServerLists_Import_Message;

                    // Task.Run moves the file read and list replacement off the UI thread. The
                    // same token goes to Task.Run and to the worker, so a cancel can stop the work
                    // before it starts or at either of its checkpoints.
                    return await Task.Run(() => ImportServerListInternal(ct, fileDialogSettings, out error), ct);
            }, UserInteractionTelemetryResources.ImportingServerList);

            if (isSuccessful)
            {
                // Put the top-level directory of the selected filepath in the settings (if the user selects something at the root level
                // then that will also be the 'top' directory).
                string directoryPath = System.IO.Path.GetDirectoryName(fileDialogSettings.FileName);
                Client.Properties.Settings.Default.ServerLists_export_import_filepath = directoryPath;
            }
            else if (!String.IsNullOrEmpty(error))
            {
                // Shown only when the worker set a message; a false result without one shows no
                // box.
                viewService.ShowMessageBoxWithTelemetry(owner,
                                 Resources.ServerLists_Import_List_From_File_Failed.FormatUI(error),
                                 Resources.ServerLists_Import_Title,
                                 MessageBoxButton.OK,
                                 MessageBoxImage.Warning,
                                 UserInteractionTelemetryResources.CouldNotImportServerListFromFile);
            }
            // True only when the file was read and both the lists and the certificates were
            // applied.
            return isSuccessful;
        }

        private bool ImportServerListInternal(CancellationToken ct, OpenFileDialogSettings fileDialogSettings, out String error)
        {
            // Stays false unless every step in the try completes.
            bool success = false;
            error = null;
            try
            {
                // Cancellation is checked before the read and again before replacing. Once
                // ReplaceServerLists starts, the import runs to the end. The
                // OperationCanceledException from these checks is not caught here.
                ct.ThrowIfCancellationRequested();
                ImportedServerLists importedServerLists = serverListFileService.ImportServerListsFromFile(fileDialogSettings.FileName);
                ct.ThrowIfCancellationRequested();
                // Lists are replaced first; certificates are added only after that call returns.
                serverListService.ReplaceServerLists(importedServerLists.RecentConnectionsList, importedServerLists.ServerLists);
                ImportPinnedCertificates(importedServerLists);
                success = true;
            }
            catch (ServerListException e)
            {
                // Only ServerListException is mapped to a message; any other exception leaves the
                // worker and reaches the progress call.
                Log.Warn("Failed to import server list from path {0}, {1}",
                    fileDialogSettings.FileName, e.Message);

                // Each known failure kind maps to one localized message for the dialog; e.g.
                // InvalidFormat yields the invalid-format text.
                switch (e.Type)
                {
                    case ServerListExceptionType.UnauthorizedAccess:
                        error = Resources.ImportServerListFailed_NoAccess;
                        break;
                    case ServerListExceptionType.IOError:
                        error = Resources.ImportServerListFailed_CannotRead;
                        break;
                    case ServerListExceptionType.InvalidFormat:
                        error = Resources.ImportServerListFailed_InvalidFormat;
                        break;
                    case ServerListExceptionType.DuplicateItems:
                        error = Resources.ImportServerListFailed_DuplicateItems;
                        break;
                    case ServerListExceptionType.HostNameOrPortNotLegal:
                        error = Resources.ImportServerListFailed_HostNameOrPortNotValid;
                        break;
                    case ServerListExceptionType.UnsupportedVersion:
                        error = Resources.ImportServerListFailed_UnsupportedVersion;
                        break;
                    default:
                        // A kind not listed above is thrown as an assertion failure instead of
                        // being shown to the user.
                        throw Asserter.FailException(@"Unsupported type in server list exception: {0}", e.Type);
                }
            }
            return success;
        }

        private void ImportPinnedCertificates(ImportedServerLists importedServerLists)
        {
            // Each pinned entry is handled on its own, so a skipped entry does not stop the rest.
            foreach (SerializableCertificatePinData cert in importedServerLists.PinnedCertificatesLists.PinnedCertificates)
            {
                // Entries whose stored endpoint cannot be parsed are logged and skipped.
                if (!cert.TryGetDnsEndPoint(out DnsEndPoint dnsEndPoint))
                {
                    Log.Error(@"The trusted certificates that were extracted from the source have invalid form.");
                    continue;
                }

                if (dnsEndPoint.Host == IPAddress.Loopback.ToString() || dnsEndPoint.Host == "localhost")
                    continue;

                // The hash is handed to AddOrReplace under its endpoint. When two entries share an
                // endpoint, the one later in the file is handed over last.
                certificatePinningService.AddOrReplace(dnsEndPoint, cert.Hash);
            }
        }

        /// <summary>
        /// Get the OpenFileDialogSettings to use when importing a server list. 
        /// </summary>
        private static OpenFileDialogSettings GetOpenFileDialogSettings()
        {
            // Starts in the folder remembered from the last successful import or export, after it
            // passes through GetSafePath.
            string initialDirectory = CA.Core.IO.PathUtilities.GetSafePath(
                                          Client.Properties.Settings.Default.ServerLists_export_import_filepath);

            // Single selection matches the worker, which reads only FileName; the filter offers
            // .msl files and all files.
            return new OpenFileDialogSettings
            {
                Filter = $"{Resources.ServerLists_File_Filter}|*.msl|{Resources.FileFilter_All_Files}|*.*",
                Title = Resources.ServerLists_Import_Title,
                InitialDirectory = initialDirectory,
                RestoreDirectory = true,
                MultipleSelect = false
            };
        }
    }
}
