/*
 * Exports device data from one chosen server to a JSON file. Export collects and sorts the
 * servers, fills the dialog data with defaults from user settings and shows the modal dialog. On
 * OK, PerformExportAsync runs under a progress dialog: it fetches data through the facade, wraps
 * it with the encryption flag and format version, encodes it as UTF-8 with a byte order mark and
 * writes it. ServerInformationList is shared state: Export sets it and PerformExportAsync indexes
 * it, so Export must run first. The constructor hooks two callbacks into the view model: a write
 * test for the target file and saving settings on OK.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using CA.Core.IO;
using Client.Application.Settings;
using Client.Properties;
using WindowsClientApi.DeviceHandling.ExportImport;
using WindowsClientApi.DeviceHandling.ExportImport.FacadeData.Export;
using WindowsClientApi.UtilityClasses.Json;

namespace Client.Management.ExportImport.Internal.Export
{
    internal class DeviceExportService : IDeviceExportService
    {
        private readonly IViewService viewService;
        private readonly IViewModelBase viewModelBase;
        private readonly IServerInformationService serverInformationService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IExportImportFacade exportImportFacade;
        private readonly IProgressService progressService;
        private readonly IDeviceExportDialogViewModel deviceExportDialogViewModel;
        private readonly IFileWriter fileWriter;

        public DeviceExportService(
            IViewService viewService,
            IViewModelBase viewModelBase,
            IServerInformationService serverInformationService,
            IServerSelectionService serverSelectionService,
            IGeneralUserSettings generalUserSettings,
            IExportImportFacade exportImportFacade,
            IProgressService progressService,
            IDeviceExportDialogViewModel deviceExportDialogViewModel,
            IFileWriter fileWriter)
        {
            this.viewService = viewService;
            this.viewModelBase = viewModelBase;
            this.serverInformationService = serverInformationService;
            this.serverSelectionService = serverSelectionService;
            this.generalUserSettings = generalUserSettings;
            this.exportImportFacade = exportImportFacade;
            this.progressService = progressService;
            this.deviceExportDialogViewModel = deviceExportDialogViewModel;
            this.fileWriter = fileWriter;

            // The view model calls this to check the chosen target. When dialog data or either
            // part is missing, an empty string is used instead, so Path.Combine never receives
            // null.
            deviceExportDialogViewModel.TargetFileConditionsToProceedFulfilled = () =>
                FileCanBeWritten(Path.Combine(
                    deviceExportDialogViewModel.DialogData?.FolderPath ?? "",
                    deviceExportDialogViewModel.DialogData?.FileName ?? ""));

            // Runs when the user confirms. It stores the folder and the open-folder choice, which
            // Export reads back as defaults the next time the dialog opens.
            deviceExportDialogViewModel.OnOkCallbackFunction = () =>
            {
                generalUserSettings.DeviceExportOutputPath = deviceExportDialogViewModel.DialogData.FolderPath;
                generalUserSettings.DeviceExportOpenFolderChecked = deviceExportDialogViewModel.DialogData.OpenFolderWhenFinished;
            };
        }

        /// <summary>
        /// PerformExportAsync reacts to Success, FetchFailure and FileFailure. Any other value,
        /// such as Cancelled, matches no case in its switch and shows nothing.
        /// </summary>
        public enum ExportResult
        {
            Cancelled,
            Success,
            FetchFailure,
            FileFailure,
        }

        /// <summary>
        /// Sorted by server name. The dialog's selected index refers to this order, so the list
        /// must not change between Export and PerformExportAsync.
        /// </summary>
        private List<ServerInformation> ServerInformationList { get; set; }

        public void Export()
        {
            // A server whose information lookup returns null is left out.
            ServerInformationList = serverInformationService
                .GetAllServerIds()
                .Select(x => serverInformationService.TryGetServerInformation(x))
                .Where(x => x != null)
                .ToList();
            // The invariant-culture name sort sets the order of every list built below. For
            // example, servers named B and A become A at index 0 and B at index 1.
            ServerInformationList.Sort((ServerInformation left, ServerInformation right) => string.Compare(left.Name, right.Name, StringComparison.InvariantCulture));

            // With no usable servers the dialog is not shown, and the error is only logged.
            if (ServerInformationList.Count == 0)
            {
                Telvonex.Core.Logging.Log.Error("Failed to fetch server information");
                return;
            }

            // Each server gets a timestamped default file name made from the resource prefix plus
            // the server name. Math.Max turns any negative result from IndexOf into 0, so the
            // first server in name order is preselected.
            deviceExportDialogViewModel.DialogData = new DeviceExportDialogData
            {
                GuiDataServers = ServerInformationList.Select(x => new GuiDataServer(x.Name, x.Address)).ToList(),
                FolderPath = generalUserSettings.DeviceExportOutputPath,
                OpenFolderWhenFinished = generalUserSettings.DeviceExportOpenFolderChecked,
                DefaultFileNamePerServer = ServerInformationList.Select(x => PathUtilities.GetTimestampedFileName(Resources.DeviceExport_DefaultFileName + x.Name, FileSetup.DefaultExtension, false)).ToList(),
                ServerSelectedIndex = Math.Max(0, ServerInformationList.IndexOf(x => x.ServerId == serverSelectionService.SelectedServerId))
            };

            // ShowDialog returns a nullable bool. Only an explicit true starts the export; false
            // or null ends here.
            bool? result = viewService.ShowDialog<DeviceExportDialog>(viewModelBase, deviceExportDialogViewModel);

            if (result == true)
            {
                // The task is not awaited, so Export returns while the export keeps running under
                // the progress dialog.
                PerformExportAsync(deviceExportDialogViewModel.DialogData).FailOnFaulted();
            }
        }

        private async Task PerformExportAsync(DeviceExportDialogData dialogData)
        {
            // The selected index picks the server from the same sorted list the dialog showed. The
            // passphrase is passed only when encryption was chosen, and null otherwise.
            var exportDto = new ExportDto(ServerInformationList[dialogData.ServerSelectedIndex].ServerId)
            {
                PassPhraseOrNull = dialogData.Encrypt ? dialogData.PassPhrase : null,
                SortedListsOfMacAddressesToIncludeOrNullForAll = null,
                // Copy only the needed information into the DTO.
                ServerName = ServerInformationList[dialogData.ServerSelectedIndex].Name,
                ServerAddress = ServerInformationList[dialogData.ServerSelectedIndex].Address,
                ServerIpAddress = ServerInformationList[dialogData.ServerSelectedIndex].IPAddress.ToString(),
            };

            var outputFilePath = Path.Combine(dialogData.FolderPath, dialogData.FileName);

            // The lambda reports progress through model.Title and model.Message and returns an
            // ExportResult, which becomes the outcome handled in the switch below.
            var outcome = await progressService.ShowProgressAsync(viewModelBase, async (model, ct) =>
            {
                model.Title = Resources.DeviceExport_Execute_Title;

                model.Message = Resources.DeviceExport_Execute_MessageFetching;
                var exportData = await exportImportFacade.ExportAsync(exportDto, ct);
                // When the facade returns null, exportData?.JsonString hands null to Parse. Any
                // null result from Parse is reported as a fetch failure.
                var dataFromServer = JsonBase.Parse(exportData?.JsonString);

                if (dataFromServer == null)
                {
                    Telvonex.Core.Logging.Log.Error("Failed to fetch data from server");
                    return ExportResult.FetchFailure;
                }

                model.Message = Resources.DeviceExport_Execute_MessageAssembling;
                JsonDict dataToFileJson = new JsonDict();

                // The dict is filled on a task created with ct and awaited before encoding starts,
                // so the encoder always sees all four entries: the encryption flag, the major and
                // minor format version, and the server data under "data".
                var firstTask = new Task(() =>
                {
                    dataToFileJson.TryAdd("encrypted", new JsonBoolean(dialogData.Encrypt));
                    dataToFileJson.TryAdd("fileFormatVersionMayor", new JsonInt(FileSetup.VersionMayor));
                    dataToFileJson.TryAdd("fileFormatVersionMinor", new JsonInt(FileSetup.VersionMinor));
                    dataToFileJson.TryAdd("data", dataFromServer);
                }, ct);
                firstTask.Start();
                await firstTask;

                string dataToFileAsJsonString = null;
                var secondTask = new Task(() =>
                {
                    dataToFileAsJsonString = dataToFileJson.JsonEncodedWithWhiteSpaces;
                }, ct);
                secondTask.Start();
                await secondTask;

                // A failed encoding is reported with the same fetch-failure message as a failed
                // server request.
                if (dataToFileAsJsonString == null)
                {
                    Telvonex.Core.Logging.Log.Error("Failed to fetch data from server");
                    return ExportResult.FetchFailure;
                }

                byte[] bytesToFile = null;
                if (dataToFileAsJsonString != null)
                {
                    try
                    {
                        // The three bytes are the standard UTF-8 byte order mark, written ahead of
                        // the JSON text.
                        var bomUtf8 = new byte[] { 0xEF, 0xBB, 0xBF };
                        var fileBytesJson = System.Text.Encoding.UTF8.GetBytes(dataToFileAsJsonString);
                        bytesToFile = bomUtf8.Concat(fileBytesJson).ToArray();
                    }
                    catch (System.Text.EncoderFallbackException e)
                    {
                        // The failure is logged and bytesToFile stays null, which the next check
                        // turns into FetchFailure.
                        Telvonex.Core.Logging.Log.Error(e);
                    }
                }

                if (bytesToFile == null)
                {
                    Telvonex.Core.Logging.Log.Error("Failed to fetch data from server");
                    return ExportResult.FetchFailure;
                }

                model.Message = Resources.DeviceExport_Execute_MessageSaving;
                // WriteFile reports failure through its return value, which is mapped to
                // FileFailure.
                bool writeFileSucceeded = fileWriter.WriteFile(outputFilePath, bytesToFile);

                if (!writeFileSucceeded)
                {
                    Telvonex.Core.Logging.Log.Warn("Failed to save file");

                    return ExportResult.FileFailure;
                }

                return ExportResult.Success;
            });

            // A success opens the target folder, and only if that was chosen. Each failure shows
            // an error box with its own message under a shared title.
            switch (outcome)
            {
                case ExportResult.Success:
                    // No more message after this, just open folder if it was chosen
                    if (dialogData.OpenFolderWhenFinished)
                    {
                        PathUtilities.TryOpenDestinationFolder(dialogData.FolderPath);
                    }

                    break;
                case ExportResult.FetchFailure:
                    viewService.ShowMessageBox(
                        viewModelBase,
                        Resources.DeviceExport_Execute_FetchFailureMessage,
                        Resources.DeviceExport_Execute_FailureTitle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    break;
                case ExportResult.FileFailure:
                    viewService.ShowMessageBox(
                        viewModelBase,
                        Resources.DeviceExport_Execute_FileFailureMessage,
                        Resources.DeviceExport_Execute_FailureTitle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    break;
            }
        }

        /// <summary>
        /// Tests whether fileName can be used by writing an empty file there and deleting it again.
        /// An existing file gives false, so an existing file is never chosen as the target. Returns
        /// false when the test write fails, or when the test file cannot be deleted after a
        /// successful write. Fatal exceptions from the delete are not caught.
        /// </summary>
        private bool FileCanBeWritten(string fileName)
        {
            if (File.Exists(fileName))
            {
                return false;
            }

            byte[] content = Array.Empty<byte>();
            bool result = fileWriter.WriteFile(fileName, content);

            if (result)
            {
                // Try to remove after test write was success
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    return false;
                }
            }

            return result;
        }
    }
}
