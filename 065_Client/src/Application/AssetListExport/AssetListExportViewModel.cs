/*
 * Drives the asset list export screen: it keeps counts of reachable servers, devices and
 * unreachable servers up to date, and writes product data from all sources to a JSON file. When
 * loaded, it subscribes to server status changes and refreshes the counts on each change;
 * unloading removes that handler. The export command runs in this order: show a save dialog,
 * gather and serialize the data, post audit entries, then refresh the latest export text. The
 * setting generalClientSettings.SystemDescriptionPath is the shared state: a successful save
 * writes it, and the latest export text, the dialog's initial folder and the open folder command
 * all read it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;

using CA.Core.Extensions.System;
using CA.Core.FileSystem;

using Client.Application.AssetListExport.Private.Json;
using Client.Application.LogOn;
using Client.Common.AuditLogging;
using Client.Common.OS;
using Client.Common.Telemetering;
using Client.Properties;

using Newtonsoft.Json;
using CA.Core.IO;

namespace Client.Application.AssetListExport
{
    internal class AssetListExportViewModel : ViewModelBase
    {
        /// <summary>
        /// The dialog filter is a pair of display text and pattern, so the save dialog lists only
        /// files with the .asdi extension.
        /// </summary>
        private const string AsdiFilter = "*.asdi|*.asdi";

        private readonly IAssetListExportService assetListService;
        private readonly Telvonex.UI.Mvvm.IViewService viewService;
        private readonly IAuditLogService auditLogService;
        private readonly Settings.IGeneralClientSettings generalClientSettings;
        private readonly IDispatcherService dispatcherService;
        private readonly LogOn.IServerStatusService serverStatusService;

        public AssetListExportViewModel(
            IAssetListExportService assetListService,
            IAuditLogService auditLogService,
            LogOn.IServerStatusService serverStatusService,
            Telvonex.UI.Mvvm.IViewService viewService,
            Settings.IGeneralClientSettings generalClientSettings,
            IDispatcherService dispatcherService)
        {
            this.assetListService = assetListService;
            this.serverStatusService = serverStatusService;
            this.viewService = viewService;
            this.generalClientSettings = generalClientSettings;
            this.dispatcherService = dispatcherService;
            this.auditLogService = auditLogService;

            ExportCommand = new RelayCommandAsync(ExportAsync);
            OpenExportFolderCommand = new RelayCommand(OpenExportFolder);
        }

        public ICommand ExportCommand { get; }
        public ICommand OpenExportFolderCommand { get; }

        public bool HasUnreachableServers
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// The count is placed before the plural resource only when more than one server is
        /// unreachable, for example 3 gives "3" plus that text. A count of 0 or 1 gives the
        /// singular resource.
        /// </summary>
        public string UnreachableServersText
        {
            get => Get<string>();
            set => Set(value);
        }

        public int NumberOfAccessableServers
        {
            get => Get<int>();
            set => Set(value);
        }

        public int NumberOfAccessableDevices
        {
            get => Get<int>();
            set => Set(value);
        }

        /// <summary>
        /// Holds SystemDescriptionPath while that file can still be opened, and an empty string
        /// otherwise (see UpdateLatestExportText).
        /// </summary>
        public string LatestExportFile
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Each OnLoaded adds a handler, so it must be paired with OnUnloaded or the counts get
        /// refreshed once per extra subscription.
        /// </summary>
        public override void OnLoaded()
        {
            serverStatusService.ServerStatusChanged += OnServerStatusChanged;

            UpdateLatestExportText();
            // The task is not awaited, so OnLoaded returns before the server and device counts are
            // filled in.
            UpdateNumberOfAccessableServersAsync().CrashOnFaulted();
        }

        public override void OnUnloaded()
        {
            serverStatusService.ServerStatusChanged -= OnServerStatusChanged;
        }

        private void OnServerStatusChanged(object sender, ServerStatusChangedEventArgs e)
        {
            UpdateNumberOfAccessableServersAsync().CrashOnFaulted();
        }

        /// <summary>
        /// The server count is read at once, but nothing is assigned until the device count has
        /// been awaited, so both properties change together.
        /// </summary>
        private async Task UpdateNumberOfAccessableServersAsync()
        {
            int connectedServers = assetListService.GetConnectedServerIds().Count();
            int productCounters = await assetListService.GetConnectedServersProductCountAsync();

            NumberOfAccessableServers = connectedServers;
            NumberOfAccessableDevices = productCounters;

            var numberOfUnreachableServers = assetListService.GetNumberOfUnreachableServers();
            HasUnreachableServers = numberOfUnreachableServers > 0;
            UnreachableServersText = numberOfUnreachableServers > 1
                ? $"{numberOfUnreachableServers.ToString()}{Resources.AssetList_Servers_unaccessable}"
                : Resources.AssetList_Server_unaccessable;
        }

        /// <summary>
        /// Stops without a message if the dialog is cancelled. A failed save shows an error box and
        /// skips the audit and the text refresh.
        /// </summary>
        private async Task ExportAsync()
        {
            Log.Info($"ControlEvent - Export asset list");

            // One UTC timestamp is taken; its local time goes into the suggested file name and the
            // UTC value into the debug log.
            var dateTime = DateTime.UtcNow;

            var fileDialogSettings = ShowSaveDialog(dateTime.ToLocalTime());
            if (fileDialogSettings is null)
            {
                return;
            }

            if (!await SaveFileAsync(fileDialogSettings.FileName))
            {
                viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.AssetList_Export_failed,
                    Resources.AssetList_Header,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    UserInteractionTelemetryResources.ExportAssetListFailed);
                return;
            }

            // Audit entries are posted only after the file was written successfully.
            LogAudit(fileDialogSettings.FileName, dateTime);

            // Refreshes the text because SaveFileAsync has just stored the new path in
            // SystemDescriptionPath.
            UpdateLatestExportText();
        }

        private void UpdateLatestExportText()
        {
            if (FileUtilities.CanOpenFile(generalClientSettings.SystemDescriptionPath))
            {
                LatestExportFile = generalClientSettings.SystemDescriptionPath;
            }
            else
            {
                LatestExportFile = string.Empty;
            }
        }

        /// <summary>
        /// Each connected server gets one audit entry that records the export folder, not the full
        /// file name. The server list is queried again here, and ExportTime is taken at posting
        /// time, so the dateTime argument only appears in the debug log.
        /// </summary>
        private void LogAudit(string fileName, DateTime dateTime)
        {
            var filePath = Path.GetDirectoryName(fileName);

            Telvonex.Core.Contracts.Asserter.Requires(!string.IsNullOrEmpty(filePath));

            foreach (var serverId in assetListService.GetConnectedServerIds())
            {
                auditLogService.PostAuditLog(serverId, new WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos.AddAuditLogDto[]
                {
                    new WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos.AssetListExportAddAuditLogDto
                    {
                        FilePath = filePath,
                        ExportTime = DateTime.UtcNow,
                    }
                });
            }

            Log.Debug($"Asset list file created {dateTime.ToUniversalTime()} at {fileName}");
        }


        /// <summary>
        /// Data is added in a fixed order: connected servers, then unreachable servers, then the
        /// desktop terminal if one exists. A null result for the connected servers fails the call
        /// before any file is touched. File.CreateText creates or overwrites the file, and the data
        /// is written with default JsonSerializer settings. An access denial and any other
        /// non-fatal exception are logged separately, and both return false. SystemDescriptionPath
        /// changes only on success.
        /// </summary>
        private async Task<bool> SaveFileAsync(string fileName)
        {
            List<ProductData> productDatas = new List<ProductData>();

            var data = await assetListService.GetConnectedServersProductDataAsync();

            if (data == null)
            {
                Log.Warn("Failed to get products to include in asset list export file.");
                return false;
            }

            productDatas.AddRange(data);

            productDatas.AddRange(assetListService.GetUnreachableServersProductData());

            var desktopTerminalProduct = assetListService.TryGetDesktopTerminalProductData();
            if (desktopTerminalProduct != null)
            {
                productDatas.Add(desktopTerminalProduct);
            }

            var assetListData = new AssetListData
            {
                Data = productDatas
            };

            try
            {
                // The using declaration disposes the writer when the try block ends, so the file
                // is flushed and closed before the path is stored.
                using var file = File.CreateText(fileName);
                var serializer = new JsonSerializer();
                serializer.Serialize(file, assetListData);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Warn($"Unauthorized to create asset list file: {fileName}. {ex}");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to create asset list file: {fileName}. {ex}");
                return false;
            }

            generalClientSettings.SystemDescriptionPath = fileName;

            return true;
        }

        /// <summary>
        /// Returns null unless the dialog returned true, since a false or null result both count as
        /// cancel. The name is matched case-insensitively against its last letters, for example
        /// "report" becomes "report.asdi" and "report.ASDI" is kept.
        /// </summary>
        private SaveFileDialogSettings ShowSaveDialog(DateTime dateTime)
        {
            var fileName = GetFileName(dateTime);
            var fileDialogSettings = GetSaveFileDialogSettings(fileName);

            var result = viewService.ShowSaveFileDialog(this, fileDialogSettings);

            if (result != true)
            {
                return null;
            }

            if (!fileDialogSettings.FileName.EndsWith("asdi", StringComparison.OrdinalIgnoreCase))
            {
                fileDialogSettings.FileName += ".asdi";
            }

            return fileDialogSettings;
        }

        private SaveFileDialogSettings GetSaveFileDialogSettings(string fileName)
        {
            // Opens in the folder of the last export. If GetDirectoryName yields null, the
            // documents folder is used instead.
            var initialDirectory = System.IO.Path.GetDirectoryName(generalClientSettings.SystemDescriptionPath) ?? PathUtilities.GetSafePath(PathUtilities.GetMyDocumentsPath());
            return new SaveFileDialogSettings
            {
                AddExtension = true,
                Filter = AsdiFilter,
                InitialDirectory = initialDirectory,
                FileName = fileName,
                OverwritePrompt = true,
                RestoreDirectory = true,
                Title = Resources.InstallationVerifierDialogViewModel_SaveReport_Title,
                ValidateNames = true
            };
        }

        /// <summary>
        /// Builds "asset_list_" plus PathUtilities' safe form of the local timestamp plus ".asdi".
        /// </summary>
        private static string GetFileName(DateTime dateTime)
        {
            var postFix = PathUtilities.GetSafeDateTimeString(dateTime);
            return $"asset_list_{postFix}.asdi";
        }

        /// <summary>
        /// The call is dispatched to the UI thread, and the application's main window is used as
        /// owner, not this view.
        /// </summary>
        private void OpenExportFolder()
        {
            dispatcherService.DispatchOnUIThread(() => OpenExportFolder(System.Windows.Application.Current.MainWindow, generalClientSettings.SystemDescriptionPath));
        }

        /// <summary>
        /// Opens the export folder through the shell, passing the error resources to ShellProcess.
        /// It then restores the owner window if it is minimized and brings it to the front.
        /// </summary>
        private static void OpenExportFolder(Window owner, string destinationFilePath)
        {
            ShellProcess.Start(Path.GetDirectoryName(destinationFilePath), owner,
                Resources.OpenSnapshotFolderWindow_Error_Message,
                Resources.OpenSnapshotFolderWindow_Title);

            if (owner.WindowState == WindowState.Minimized)
            {
                owner.WindowState = WindowState.Normal;
            }

            owner.Activate();
        }
    }
}
