/*
 * Runs the device-import wizard from start to finish. Import builds an alphabetical list of the
 * servers whose information can be fetched, opens the wizard dialog, and wires its browse,
 * pass-phrase and import requests to the handlers here; after an OK close it saves user settings.
 * A chosen file is read and parsed, and its format version and encrypted flag are checked. An
 * unencrypted file is then sent to every listed server for checking right away, an encrypted one
 * only once a pass phrase is entered, and the per-server answers are merged into device rows for
 * the wizard. The import request sends the selected MAC addresses to one chosen server, waits for
 * the devices to appear, can select them, and schedules a reload. Per-run data lives in the shared
 * state object, and statuses are pushed to the wizard view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.Settings;
using Client.Properties;
using WindowsClientApi.DeviceHandling.ExportImport;
using WindowsClientApi.DeviceHandling.ExportImport.FacadeData.CheckImportedFileAndGetDataForUi;
using WindowsClientApi.DeviceHandling.ExportImport.FacadeData.Import;
using WindowsClientApi.UtilityClasses.Json;

namespace Client.Management.ExportImport.Internal.Import
{
    /// <summary>
    /// Keeps per-run data in the injected state object rather than in its own fields, so handlers
    /// called later by the dialog or the invoker see the same file, pass phrase and server list.
    /// </summary>
    public class DeviceImportService : IDeviceImportService
    {
        private readonly IViewService viewService;
        private readonly IViewModelBase viewModelBase;
        private readonly IExportImportFacade exportImportFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IManagementUserSettings managementUserSettings;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IDeviceCache deviceCache;
        private readonly IDeviceReload deviceReload;
        private readonly IDeviceAtUiWaiter deviceAtUiWaiter;
        /// <summary>
        /// Reset at the start of every Import, then filled step by step by the handlers below.
        /// </summary>
        private readonly IDeviceImportServiceState state;
        private readonly IFileReader fileReader;
        /// <summary>
        /// Schedules the async server check and the reload without the caller awaiting them.
        /// </summary>
        private readonly IInvoker invoker;

        /// <summary>
        /// Called once per Import, so each wizard run gets a fresh view model.
        /// </summary>
        private readonly Func<IImportDevicesWizardDialogViewModel> importDevicesWizardDialogViewModelProvider;

        public DeviceImportService(
            IViewService                                viewService,
            IViewModelBase                              viewModelBase,
            IExportImportFacade                         exportImportFacade,
            IServerInformationService                   serverInformationService,
            IServerSelectionService                     serverSelectionService,
            IManagementUserSettings                     managementUserSettings,
            IGeneralUserSettings                        generalUserSettings,
            IDeviceCache                                deviceCache,
            IDeviceReload                               deviceReload,
            IDeviceAtUiWaiter                           deviceAtUiWaiter,
            Func<IImportDevicesWizardDialogViewModel>   importDevicesWizardDialogViewModelProvider,
            IDeviceImportServiceState                   state,
            IFileReader                                 fileReader,
            IInvoker                                    invoker)
        {
            this.viewService = viewService;
            this.viewModelBase = viewModelBase;
            this.exportImportFacade = exportImportFacade;
            this.serverInformationService = serverInformationService;
            this.serverSelectionService = serverSelectionService;
            this.managementUserSettings = managementUserSettings;
            this.generalUserSettings = generalUserSettings;
            this.deviceCache = deviceCache;
            this.deviceReload = deviceReload;
            this.deviceAtUiWaiter = deviceAtUiWaiter;
            this.importDevicesWizardDialogViewModelProvider = importDevicesWizardDialogViewModelProvider;

            this.state = state;
            this.fileReader = fileReader;
            this.invoker = invoker;
        }

        /// <summary>
        /// The setter also pushes the name to the wizard text so the change shows at once; with no
        /// wizard open only the state is updated.
        /// </summary>
        private string FileName
        {
            get => state.FileName;
            set
            {
                state.FileName = value;
                state.ImportDevicesWizardDialogViewModel?.UpdateFileNameText(state.FileName);
            }
        }

        /// <summary>
        /// The status is stored on the wizard view model, not in state. With no wizard, reads give
        /// NoFileRead and writes are dropped, so a check that finishes after the dialog is gone
        /// changes nothing.
        /// </summary>
        private FileReadStatus FileReadStatus
        {
            get => state.ImportDevicesWizardDialogViewModel?.FileReadStatus ?? FileReadStatus.NoFileRead;
            set
            {
                if (state.ImportDevicesWizardDialogViewModel != null)
                {
                    state.ImportDevicesWizardDialogViewModel.FileReadStatus = value;
                }
            }
        }

        /// <summary>
        /// The handlers below are reached only through the two events and the import delegate wired
        /// here, and only while this view model is in state.
        /// </summary>
        public void Import()
        {
            state.Reset();

            // Standard content

            state.ImportDevicesWizardDialogViewModel = importDevicesWizardDialogViewModelProvider();
            FileReadStatus = FileReadStatus.NoFileRead;
            state.ImportDevicesWizardDialogViewModel.OnBrowseFile += OnBrowseFile;
            state.ImportDevicesWizardDialogViewModel.OnPassPhraseEntered += OnPassPhraseEntered;
            // Assigned rather than subscribed, which is why it is not removed with the two events
            // at the end.
            state.ImportDevicesWizardDialogViewModel.RequestPerformImportAsync = ImportAsync;

            // Server IDs whose information lookup returns null are dropped, so the list can be
            // shorter than the ID list or empty.
            state.ServerInformationList = serverInformationService
                .GetAllServerIds()
                .Select(x => serverInformationService.TryGetServerInformation(x))
                .Where(x => x != null)
                .ToList();

            // Sorted alphabetically by name.
            state.ServerInformationList.Sort((left, right) => string.Compare(left.Name, right.Name, StringComparison.InvariantCulture));

            // If the selected server is not in the list, the negative index is lifted to 0 by
            // Math.Max, so the first server in alphabetical order is preselected.
            state.ServerSelectedIndex = Math.Max(
                0,   // There may not be any ServerId at the UI.
                state.ServerInformationList.IndexOf(x => x.ServerId == serverSelectionService.SelectedServerId));

            state.ImportDevicesWizardDialogViewModel.AutoSelectDeviceWhenFinished = generalUserSettings.DeviceImportedSelectDevicesChecked;

            // User settings

            bool? showDialogResult = null;

            // With no servers the dialog is not shown, showDialogResult stays null and no settings
            // are saved.
            if (state.ServerInformationList.Count > 0)
            {
                showDialogResult = viewService.ShowDialog<ImportDevicesWizardDialog>(viewModelBase, state.ImportDevicesWizardDialogViewModel);
            }
            else
            {
                Log.Error("Failed to fetch server information");
            }

            if (showDialogResult == true)
            {
                generalUserSettings.DeviceImportedSelectDevicesChecked = state.ImportDevicesWizardDialogViewModel.AutoSelectDeviceWhenFinished;

                // Example: "C:\Exports\devices.json" has its last backslash at index 10, so
                // "C:\Exports" is saved. The > 1 test excludes a missing backslash (-1) and one at
                // index 0 or 1.
                var lastIndexOf = state.FileName.LastIndexOf('\\');
                if (lastIndexOf > 1)
                {
                    managementUserSettings.DefaultDeviceExportImportDirectory = state.FileName.Substring(0, lastIndexOf);
                }
            }

            // Standard content

            state.ImportDevicesWizardDialogViewModel.OnBrowseFile -= OnBrowseFile;
            state.ImportDevicesWizardDialogViewModel.OnPassPhraseEntered -= OnPassPhraseEntered;
            // Clearing the view model turns later FileName and FileReadStatus writes from pending
            // async work into no-ops.
            state.ImportDevicesWizardDialogViewModel = null;
        }

        // Handlers for methods called from the UI

        private void OnBrowseFile(object sender, BrowseFileEventArgs e)
        {
            // A cancelled dialog returns early, leaving the previous file and status as they were.
            BrowseFile(e.HostViewModel, out var fileWasChosenToOpen);

            if (!fileWasChosenToOpen)
            {
                return;
            }

            ReadAndPatchFile();

            // Only unencrypted files go to the servers at once; encrypted ones wait for
            // OnPassPhraseEntered. The pass phrase is cleared so one typed for an earlier file is
            // not sent.
            if (FileReadStatus == FileReadStatus.NotPasswordProtectedNotYetProcessed)
            {
                state.PassPhrase = null;
                InvokeCheckImportedFileAndGetDataForUi();
            }
        }

        private void BrowseFile(IViewModelBase hostViewModel, out bool fileWasChosenToOpen)
        {
            // The filter yields two entries, the export extension and all files; the dialog writes
            // the chosen path back into FileName on this settings object.
            var fileDialogSettings = new OpenFileDialogSettings
            {
                Title = Resources.DeviceImport_OpenDeviceFile,
                InitialDirectory = managementUserSettings.DefaultDeviceExportImportDirectory,
                DefaultExt = FileSetup.DefaultExtension,
                Filter = Resources.DeviceExportImport_FilesFilter_JsonFiles + @"|*" + FileSetup.DefaultExtension + '|' + Resources.FileFilter_All_Files + @"|*.*",
                RestoreDirectory = true,
            };

            var dialogResult = viewService.ShowOpenFileDialog(hostViewModel, fileDialogSettings);

            // Only true counts as a choice; false and null both mean no file was picked.
            if (dialogResult == true)
            {
                fileWasChosenToOpen = true;
                FileName = fileDialogSettings.FileName;
            }
            else
            {
                fileWasChosenToOpen = false;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and each failure sets its status and stops: unreadable file,
        /// unparsable JSON, missing major version, too high version, missing encrypted flag. Only a
        /// file passing all of them reaches a NotYetProcessed or NoPassword status.
        /// </summary>
        private void ReadAndPatchFile()
        {
            var byteArray = fileReader.TryReadFile(FileName);

            if (byteArray == null)
            {
                FileReadStatus = FileReadStatus.FileCouldNotBeRead;
                return;
            }

            state.FileDataJson = ConvertFileContentToJson(byteArray);

            if (state.FileDataJson == null)
            {
                FileReadStatus = FileReadStatus.IncorrectFileFormat;
                return;
            }

            // A missing key gives null through the ?. operator and is treated as a wrong format.
            var fileFormatVersionMayor = state.FileDataJson["fileFormatVersionMayor"]?.ValueAsInt;

            if (fileFormatVersionMayor == null)
            {
                FileReadStatus = FileReadStatus.IncorrectFileFormat;
                return;
            }

            // Example: a file with major version 3 read by a build whose VersionMayor is 2 is
            // refused; equal or lower versions pass.
            if (fileFormatVersionMayor > FileSetup.VersionMayor)
            {
                FileReadStatus = FileReadStatus.TooHighFileFormatVersion;
                return;
            }

            var encrypted = state.FileDataJson["encrypted"]?.ValueAsBool;

            if (encrypted == null)
            {
                FileReadStatus = FileReadStatus.IncorrectFileFormat;
                return;
            }

            state.FileIsEncrypted = encrypted.Value;

            FileReadStatus = state.FileIsEncrypted
                ? FileReadStatus.PasswordProtectedNoPassword
                : FileReadStatus.NotPasswordProtectedNotYetProcessed;
        }

        /// <summary>
        /// Each call stores a new cancellation source in state and passes its token on; the ?. on
        /// Dispose covers the state field having been cleared while the check awaited.
        /// </summary>
        private void InvokeCheckImportedFileAndGetDataForUi()
        {
            invoker.InvokeAsyncFunction(async () =>
            {
                state.CancellationTokenSourceServerCall = new CancellationTokenSource();

                await CheckImportedFileAndGetDataForUiAsync(state.CancellationTokenSourceServerCall.Token);

                state.CancellationTokenSourceServerCall?.Dispose();
            });
        }

        /// <summary>
        /// One request per listed server carries the same file JSON and pass phrase. Task.WhenAll
        /// returns the answers in server-list order, which UpdateWizardData relies on to line them
        /// up with the server columns.
        /// </summary>
        private async Task CheckImportedFileAndGetDataForUiAsync(CancellationToken cancellationToken)
        {
            var serverIds = state.ServerInformationList.Select(x => x.ServerId);

            // Both this Select and the one building tasks are lazy, so the requests are built and
            // started only when Task.WhenAll enumerates them.
            var proxies = serverIds.Select(x => new CheckResultAndDataForUiDto(x)
            {
                FileContentAsJsonString = state.FileDataJson.JsonEncodedWithoutWhiteSpaces,
                PassPhrase = state.PassPhrase,
            });

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            var tasks = proxies.Select(x => exportImportFacade.CheckImportedFileAndGetDataForUiAsync(x, cancellationToken));

            var checkResultAndDataForUiFeedbackPerServer = await Task.WhenAll(tasks);

            if (checkResultAndDataForUiFeedbackPerServer == null || checkResultAndDataForUiFeedbackPerServer.Length == 0
                || checkResultAndDataForUiFeedbackPerServer.Any(x => x == null)) // Just in case.
            {
                // This should never happen!
                Log.Error("null");
                FileReadStatus = FileReadStatus.FileCouldNotBeRead;
                return;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // One server flagging a problem rejects the whole file; a wrong format is checked
            // before a wrong pass phrase, so a file with both reports the format error.
            if (checkResultAndDataForUiFeedbackPerServer.Any(x => x.FileFormatIncorrect))
            {
                FileReadStatus = FileReadStatus.IncorrectFileFormat;
                return;
            }

            if (checkResultAndDataForUiFeedbackPerServer.Any(x => x.PassPhraseIncorrect))
            {
                FileReadStatus = FileReadStatus.PasswordProtectedIncorrectPassword;
                return;
            }

            if (checkResultAndDataForUiFeedbackPerServer.Any(x => x.Devices == null)) // Just in case.
            {
                FileReadStatus = FileReadStatus.IncorrectFileFormat;
                return;
            }

            if (CheckDuplicateMac(checkResultAndDataForUiFeedbackPerServer))
            {
                FileReadStatus = FileReadStatus.IncorrectFileFormat;
                return;
            }

            var updateWizardDataSucceeded = UpdateWizardData(checkResultAndDataForUiFeedbackPerServer);

            if (!updateWizardDataSucceeded)
            {
                FileReadStatus = FileReadStatus.FileCouldNotBeRead;
                return;
            }

            // Reached only when every server answered with devices, no duplicate MACs were found
            // and the rows were built.
            FileReadStatus = state.FileIsEncrypted
                ? FileReadStatus.PasswordProtectedFileRead
                : FileReadStatus.NotPasswordProtectedFileRead;
        }

        /// <summary>
        /// Sorting puts equal MAC addresses next to each other, so one pass over neighbours finds
        /// any duplicate. Example: [B, A, B] sorts to [A, B, B] and matches at i = 1. Only the
        /// first duplicate found shows the warning; empty lists return false.
        /// </summary>
        private bool CheckDuplicateMac(CheckResultAndDataForUiFeedback[] checkResultAndDataForUiFeedbackPerServer)
        {
            foreach (var feedback in checkResultAndDataForUiFeedbackPerServer)
            {
                var sorted = feedback.Devices.Select(x => x.MacAddress).ToList();
                sorted.Sort();

                for (var i = 0; i + 1 < sorted.Count; i++)
                {
                    if (sorted[i] == sorted[i + 1])
                    {
                        viewService.ShowMessageBox(
                            Resources.DeviceImport_DuplicateMacInFilePopup_Message,
                            Resources.DeviceImport_DuplicateMacInFilePopup_Caption,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning);

                        return true;
                    }
                }
            }

            return false;
        }

        private bool UpdateWizardData(CheckResultAndDataForUiFeedback[] dataForUiFeedbackPerServer)
        {
            // The first server's device list defines the rows. Every other server's device at the
            // same index must carry the same MAC, and each row gets one occurrence entry per
            // server, in server-list order. Example: 2 servers and 3 devices give 3 rows with 2
            // entries each.
            var deviceList = new List<WizardDataDevice>(dataForUiFeedbackPerServer[0].Devices.Count);

            for (var i = 0; i < dataForUiFeedbackPerServer[0].Devices.Count; i++)
            {
                // Tags are joined with ", ", so ["lobby", "floor2"] becomes "lobby, floor2", and
                // null becomes an empty string.
                var device = new WizardDataDevice
                {
                    MacAddress = dataForUiFeedbackPerServer[0].Devices[i].MacAddress,
                    Address = dataForUiFeedbackPerServer[0].Devices[i].Address,
                    Model = dataForUiFeedbackPerServer[0].Devices[i].Model,
                    ProductType = dataForUiFeedbackPerServer[0].Devices[i].ProductType,
                    Tags = dataForUiFeedbackPerServer[0].Devices[i].Tags == null ? "" : string.Join(", ", dataForUiFeedbackPerServer[0].Devices[i].Tags),
                    OccurenceAtServer = new List<WizardDataDeviceAtServer>(dataForUiFeedbackPerServer.Length),
                };

                // k starts at 0, so the first comparison is the first server against itself and
                // always passes.
                for (var k = 0; k < dataForUiFeedbackPerServer.Length; k++)
                {
                    if (dataForUiFeedbackPerServer[0].Devices[i].MacAddress != dataForUiFeedbackPerServer[k].Devices[i].MacAddress)
                    {
                        Log.Error("Mismatch at parsing import file data");
                        return false;
                    }

                    device.OccurenceAtServer.Add(new WizardDataDeviceAtServer
                    {
                        AddressExist = dataForUiFeedbackPerServer[k].Devices[i].AddressAlreadyPresentAtServer,
                        MacAddressExist = dataForUiFeedbackPerServer[k].Devices[i].MacAddressAlreadyPresentAtServer
                    });
                }

                deviceList.Add(device);
            }

            // Built from the same state list as the check requests, so the server order matches
            // each row's occurrence entries.
            var serverList = state.ServerInformationList
                .Select(x => new WizardDataServer
                {
                    Address = x.Address,
                    Name = x.Name
                })
                .ToList();

            // If the dialog has gone, the data is dropped but the method still returns true.
            state.ImportDevicesWizardDialogViewModel?.AssignDeviceAndServerData(deviceList, serverList);

            return true;
        }

        private static JsonBase ConvertFileContentToJson(byte[] fileData)
        {
            try
            {
                // EF BB BF is the UTF-8 byte order mark; those three bytes are skipped before
                // decoding.
                var skipBom = fileData.Length >= 3 && fileData[0] == 0xEF && fileData[1] == 0xBB && fileData[2] == 0xBF;
                var fileAsString = skipBom ? System.Text.Encoding.UTF8.GetString(fileData, 3, fileData.Length - 3) : System.Text.Encoding.UTF8.GetString(fileData);
                return JsonBase.Parse(fileAsString);
            }
            catch (ArgumentException)
            {
                // Returning null makes ReadAndPatchFile report IncorrectFileFormat; exceptions of
                // other types are not caught here.
                Log.Info("ArgumentException");
                return null;
            }
        }

        private void OnPassPhraseEntered(object sender, PassPhraseEventArgs e)
        {
            // Accepted only while waiting for a first or a new pass phrase. During a running check
            // the status is PasswordProtectedNotYetProcessed, so a second entry is logged and
            // ignored instead of starting another check.
            if (FileReadStatus != FileReadStatus.PasswordProtectedNoPassword
                && FileReadStatus != FileReadStatus.PasswordProtectedIncorrectPassword)
            {
                Log.Error("FileReadStatus = {0}", FileReadStatus);
                return;
            }

            state.PassPhrase = e.PassPhrase;
            FileReadStatus = FileReadStatus.PasswordProtectedNotYetProcessed;

            InvokeCheckImportedFileAndGetDataForUi();
        }

        /// <summary>
        /// Task.Yield makes the method return an unfinished task to the wizard before any import
        /// work runs.
        /// </summary>
        private async Task ImportAsync()
        {
            await Task.Yield();

            var selectedMacAddressesSorted = state.ImportDevicesWizardDialogViewModel.MacAddressesOfSelectedDevicesSorted;

            if (selectedMacAddressesSorted == null || selectedMacAddressesSorted.Count == 0)
            {
                Log.Error("No MAC addresses selected");
                return;
            }

            var serverListIndex = state.ImportDevicesWizardDialogViewModel.ServerSelectedIndex;

            // Only the upper bound of the index is checked here.
            if (state.ServerInformationList == null || serverListIndex >= state.ServerInformationList.Count)
            {
                Log.Error("Server selection error, count = {0}, index = {1}", state.ServerInformationList?.Count, serverListIndex);
                return;
            }

            var serverId = state.ServerInformationList[serverListIndex].ServerId;

            // Sent only to the server chosen in the wizard, with the same file and pass phrase as
            // the check plus the sorted MAC addresses.
            var proxy = new ImportDto(serverId)
            {
                FileContentAsJsonString = state.FileDataJson.JsonEncodedWithoutWhiteSpaces,
                PassPhrase = state.PassPhrase,
                SelectedMacAddressesSorted = selectedMacAddressesSorted,
            };

            var feedback = await exportImportFacade.ImportAsync(proxy, CancellationToken.None);

            // A format error is checked before Success, so it gets its own message rather than the
            // general failure one.
            if (feedback.FileFormatIncorrect)
            {
                viewService.ShowMessageBox(
                    Resources.DeviceImport_FileFormatErrorPopup_Message,
                    Resources.DeviceImport_FileFormatErrorPopup_Caption,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                return;
            }

            if (!feedback.Success)
            {
                viewService.ShowMessageBox(
                    Resources.DeviceImport_ImportFailurePopup_Message,
                    Resources.DeviceImport_ImportFailurePopup_Caption,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                return;
            }

            // Waiting first means the imported devices are in the device cache before
            // SetSelectedDevices looks for them.
            await deviceAtUiWaiter.WaitUntilDevicesShowUpInClientUiAsync(selectedMacAddressesSorted, CancellationToken.None);

            if (state.ImportDevicesWizardDialogViewModel.AutoSelectDeviceWhenFinished)
            {
                // The delay grows with the device count: 50 devices wait 0.3 + 0.05 = 0.35
                // seconds.
                await Task.Delay(TimeSpan.FromSeconds(0.3 + 0.001 * selectedMacAddressesSorted.Count));

                SetSelectedDevices(serverId, selectedMacAddressesSorted);
            }

            // Scheduled instead of awaited, so the import task ends without waiting for the
            // reload; the reload runs whether or not auto-select is on.
            invoker.InvokeAsyncFunction(async () =>
            {
                await ReloadDevicesAsync(selectedMacAddressesSorted);
            });
        }

        /// <summary>
        /// BinarySearch needs the MAC list sorted in the same order as its default comparison; an
        /// unsorted list could miss matches. Only devices on the import server are selected, and
        /// any earlier selection is cleared first.
        /// </summary>
        private void SetSelectedDevices(ServerId serverId, List<string> sortedMacAddresses)
        {
            if (sortedMacAddresses == null || sortedMacAddresses.Count == 0)
            {
                return;
            }

            deviceCache.Devices.SelectedItems.Clear();

            foreach (var deviceVm in deviceCache.Devices)
            {
                if (deviceVm.ServerId == serverId && sortedMacAddresses.BinarySearch(deviceVm.MacAddress) >= 0)
                {
                    deviceCache.Devices.SelectedItems.Add(deviceVm);
                }
            }
        }

        /// <summary>
        /// Reloads only the devices with the given MAC addresses, with the injected view model
        /// passed as host.
        /// </summary>
        private async Task ReloadDevicesAsync(List<string> macAddresses)
        {
            await deviceReload.ReloadAsync(viewModelBase, macAddresses);
        }
    }
}
