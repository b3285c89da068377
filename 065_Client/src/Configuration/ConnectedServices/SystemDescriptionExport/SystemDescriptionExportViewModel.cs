/*
 * Configuration page item that exports a JSON system description file and shows how many servers
 * and devices the export would cover. While the page is loaded it listens to server status changes
 * and recomputes the counts through ISystemDescriptionExportService. The export command asks for a
 * file name and writes connected and unreachable product entries with Newtonsoft.Json. It then
 * stores the path in the general client settings, posts an audit entry per connected server and
 * refreshes the latest export path. That stored path also seeds the save dialog's folder and is
 * what the open folder command opens.
 */
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.LogOn;
using Client.Application.LogOn.Services;
using Client.Application.Settings;
using Client.Common.AuditLogging;
using Client.Configuration.ConnectedServices.SystemDescriptionExport.Private;
using Client.Configuration.ConnectedServices.SystemDescriptionExport.Private.Json;
using Client.Configuration.Workspace;
using CA.Core.FeatureToggling;
using CA.Core.IO;
using CA.Core.FileSystem;
using CA.Core.OS;
using Client.Properties;
using JetBrains.Annotations;
using NotNull = JetBrains.Annotations.NotNullAttribute;
using Newtonsoft.Json;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.ConnectedServices.SystemDescriptionExport
{
    [AcsOnly]
    internal class SystemDescriptionExportViewModel : ConnectedServicesConfigurationItemBase
    {
        /// <summary>
        /// Save dialog filter in description|pattern form, offering only .asdi files.
        /// </summary>
        private const string AsdiFilter = "*.asdi|*.asdi";
        private const string SiteDesignerPage = "http://sitedesigner.example";

        private readonly ISystemDescriptionExportService systemDescriptionService;
        private readonly IServerStatusService serverStatusService;
        private readonly IViewService viewService;
        private readonly IAuditLogService auditLogService;
        private readonly IGeneralClientSettings generalClientSettings;
        private readonly IDispatcherService dispatcherService;
        private readonly IDevelopmentFeatures developmentFeatures;

        public SystemDescriptionExportViewModel(ISystemDescriptionExportService systemDescriptionService,
            IAuditLogService auditLogService,
            IServerStatusService serverStatusService,
            IViewService viewService,
            IGeneralClientSettings generalClientSettings,
            IDispatcherService dispatcherService,
            IDevelopmentFeatures developmentFeatures)
        {
            this.systemDescriptionService = systemDescriptionService;
            this.serverStatusService = serverStatusService;
            this.viewService = viewService;
            this.generalClientSettings = generalClientSettings;
            this.dispatcherService = dispatcherService;
            this.developmentFeatures = developmentFeatures;
            this.auditLogService = auditLogService;

            // Only the export runs as an async command, because it awaits the product lookup and
            // the file write.
            ExportCommand = new RelayCommandAsync(ExportAsync);
            ShowSiteDesignerPageCommand = new RelayCommand(ShowSiteDesignerPage);
            OpenExportFolderCommand = new RelayCommand(OpenExportFolder);
        }

        public override string HelpIdentifier => "configuration_page.html";

        /// <inheritdoc />
        public override string Title => Resources.Configuration_Licenses_SystemDescription;

        /// <inheritdoc />
        public override string ToolTip => Resources.SystemDescription_Information;

        /// <inheritdoc />
        public override ConfigureItemSortOrder Order => ConfigureItemSortOrder.SystemDescription;

        public ICommand ExportCommand { get; }
        public ICommand ShowSiteDesignerPageCommand { get; }
        public ICommand OpenExportFolderCommand { get; }


        public bool HasUnreachableServers
        {
            get { return Get<bool>(); }
            set { Set<bool>(value); }
        }

        /// <summary>
        /// Holds either the singular message or the count followed by the plural message, as chosen
        /// in UpdateNumberOfAccessableServersAsync.
        /// </summary>
        public string UnreachableServersText
        {
            get { return Get<string>(); }
            set { Set<string>(value); }
        }

        public int NumberOfAccessableServers
        {
            get { return Get<int>(); }
            set { Set<int>(value); }
        }

        /// <summary>
        /// Counts product entries returned by the facade beyond one per connected server.
        /// </summary>
        public int NumberOfAccessableDevices
        {
            get { return Get<int>(); }
            set { Set<int>(value); }
        }

        public string LatestExportFile
        {
            get { return Get<string>(); }
            set { Set<string>(value); }
        }
        
        /// <summary>
        /// The item is available only when the system description development feature is on and the
        /// user can manage the system.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return developmentFeatures.SystemDescription && permissions.CanManageSystem;
        }

        public override void OnLoaded()
        {
            // Subscribing before the first refresh means status changes during loading also
            // trigger a recount. OnUnloaded removes the handler so the view model stops reacting
            // while the page is not shown.
            serverStatusService.ServerStatusChanged += OnServerStatusChanged;
            UpdateLatestExportText();
            // The task is not awaited but handed to FailOnFaulted, so OnLoaded returns before the
            // counts are filled in.
            UpdateNumberOfAccessableServersAsync().FailOnFaulted();
        }

        public override void OnUnloaded()
        {
            serverStatusService.ServerStatusChanged -= OnServerStatusChanged;
        }
        
        private void OnServerStatusChanged([NotNull]object sender, [NotNull]ServerStatusChangedEventArgs e)
        {
            // Each status change starts its own refresh, and overlapping refreshes are not
            // coordinated.
            UpdateNumberOfAccessableServersAsync().FailOnFaulted();
        }

        /// <summary>
        /// Example: 3 connected server ids and 10 product entries give 3 servers and 7 devices. If
        /// the product lookup returns null, the subtraction yields null and the fallback sets
        /// devices to 0.
        /// </summary>
        private async Task UpdateNumberOfAccessableServersAsync()
        {
            var connectedServerIds = systemDescriptionService.GetConnectedServerIds();
            var numberOfConnectedServers = connectedServerIds.Count();
            var connectedServersProductData = await systemDescriptionService.GetConnectedServersProductDataAsync();
            NumberOfAccessableServers = numberOfConnectedServers;
            NumberOfAccessableDevices = connectedServersProductData?.Count() - numberOfConnectedServers ?? 0;
            var numberOfUnreachableServers = systemDescriptionService.GetNumberOfUnreachableServers();
            HasUnreachableServers = numberOfUnreachableServers > 0;
            // With 2 or more unreachable servers the count is prefixed to the plural text, so 3
            // gives 3 followed by that resource. With 0 or 1 the singular text is set, and for 0
            // HasUnreachableServers is false.
            UnreachableServersText = numberOfUnreachableServers > 1
                ? numberOfUnreachableServers + Resources.SystemDescriptionViewModel_Servers_unaccessable
                : Resources.SystemDescriptionViewModel_Server_unaccessable;
        }

        /// <summary>
        /// The same local timestamp names the default file and is written into the audit entries,
        /// so both agree. Cancelling the dialog returns silently, while a failed write shows an
        /// error box and skips both auditing and the refresh.
        /// </summary>
        private async Task ExportAsync()
        {
            Log.Info("ControlEvent - Export system description");

            var dateTime = DateTime.Now;
            var fileDialogSettings = ShowSaveDialog(dateTime);
            if (fileDialogSettings == null)
                return;

            var saved = await SaveFileAsync(fileDialogSettings.FileName);
            if (!saved)
            {
                viewService.ShowMessageBox(this, Resources.SystemDescription_Export_failed, Resources.Configuration_Licenses_SystemDescription, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            LogAudit(fileDialogSettings.FileName, dateTime);
            UpdateLatestExportText();
        }

        /// <summary>
        /// Shows the stored path only when FileUtilities reports the file can be opened; otherwise
        /// the text is cleared.
        /// </summary>
        private void UpdateLatestExportText()
        {
            if (FileUtilities.CanOpenFile(generalClientSettings.SystemDescriptionPath))
            {
                LatestExportFile = generalClientSettings.SystemDescriptionPath;
                return;
            }

            LatestExportFile = string.Empty;
        }

        /// <summary>
        /// Posts one audit entry per server connected at logging time, holding the export time in
        /// UTC with invariant culture and the target folder rather than the full file name.
        /// </summary>
        private void LogAudit(string fileName, DateTime dateTime)
        {
            string rootDirectory = Path.GetDirectoryName(fileName);
            var connectedServerIds = systemDescriptionService.GetConnectedServerIds();
            foreach (var serverId in connectedServerIds)
            {
                auditLogService.PostAuditLog(serverId, DateTime.UtcNow, null, LogType.Created,
                    LogKey.Time,
                    dateTime.ToUniversalTime().ToString(CultureInfo.InvariantCulture),
                    LogKey.Path,
                    rootDirectory);
            }

            Log.Debug($"System description file created {dateTime.ToUniversalTime()} at {fileName}");
        }

        /// <summary>
        /// The whole list is built before the file is opened, so a failed product lookup returns
        /// false without creating or truncating the target. The path is saved to settings only
        /// after serialization succeeds.
        /// </summary>
        private async Task<bool> SaveFileAsync(string fileName)
        {
            var productDatas = new System.Collections.Generic.List<ProductData>();

            var connectedServersProductData = await systemDescriptionService.GetConnectedServersProductDataAsync();
            if (connectedServersProductData == null)
            {
                Log.Warn($"Failed to get products to include in system description export file.");
                return false;
            }

            productDatas.AddRange(connectedServersProductData);
            productDatas.AddRange(systemDescriptionService.GetUnreachableServersProductData());

            var systemDescription = new SystemDescriptionData { Data = productDatas };
            try
            {
                // File.CreateText overwrites an existing file; the dialog has already asked before
                // overwriting. Disposing the writer at the end of the using block flushes the JSON
                // to disk.
                using (StreamWriter file = File.CreateText(fileName))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Serialize(file, systemDescription);
                }
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Warn($"Unauthorized to create system description file: {fileName}. {e}");
                return false;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to create system description file: {fileName}. {e}");
                return false;
            }

            generalClientSettings.SystemDescriptionPath = fileName;
            return true;
        }

        /// <summary>
        /// Returns null when the dialog result is anything but true, including null.
        /// </summary>
        private SaveFileDialogSettings ShowSaveDialog(DateTime dateTime)
        {
            var saveFileDialogSettings = GetSaveFileDialogSettings(GetFileName(dateTime));
            var showSaveFileDialog = viewService.ShowSaveFileDialog(this, saveFileDialogSettings);
            if (showSaveFileDialog != true)
                return null;
            //Hack to make ".asdi" become the default extension for saving.
            //Because the view service loses this information when showing the file dialog.
            if (!saveFileDialogSettings.FileName.EndsWith("asdi", StringComparison.OrdinalIgnoreCase))
                saveFileDialogSettings.FileName += ".asdi";
            return saveFileDialogSettings;
        }

        private SaveFileDialogSettings GetSaveFileDialogSettings(string fileName)
        {
            // Starts in the folder of the last export. When GetDirectoryName returns null, as it
            // does for a null path, the safe My Documents path is used instead.
            string rootDirectory = Path.GetDirectoryName(generalClientSettings.SystemDescriptionPath) 
                ?? PathUtilities.GetSafePath(PathUtilities.GetMyDocumentsPath());
            var result = new SaveFileDialogSettings
            {
                AddExtension = true,
                Filter = AsdiFilter,
                InitialDirectory = rootDirectory,
                FileName = fileName,
                OverwritePrompt = true,
                RestoreDirectory = true,
                Title = Resources.InstallationVerifierDialogViewModel_SaveReport_Title,
                ValidateNames = true
            };
            return result;
        }

        /// <summary>
        /// The default name is system_description_ followed by the safe date-time string from
        /// PathUtilities and the .asdi extension.
        /// </summary>
        private static string GetFileName(DateTime dateTime)
        {
            string dateTimePostfix = PathUtilities.GetSafeDateTimeString(dateTime);
            return $"system_description_{dateTimePostfix}.asdi";
        }

        /// <summary>
        /// A failure to start the browser is logged at info level and otherwise ignored.
        /// </summary>
        private static void ShowSiteDesignerPage()
        {
            try
            {
                Process.Start(SiteDesignerPage);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Info("Could not open webpage. {0}", e);
            }
        }
        
        private void OpenExportFolder()
        {
            // Dispatched to the UI thread because the call reads and changes the main window.
            dispatcherService.DispatchOnUIThread(() => OpenExportFolder(System.Windows.Application.Current.MainWindow, generalClientSettings.SystemDescriptionPath));
        }

        /// <summary>
        /// Opens the folder containing the destinationFilePath in the Windows Explorer.
        /// </summary>
        /// <param name="owner">The parent Window.</param>
        /// <param name="destinationFilePath">Path to the file to show in whichever folder it is in.</param>
        private static void OpenExportFolder(Window owner, string destinationFilePath)
        {
            Shell.Start(Path.GetDirectoryName(destinationFilePath), owner, Resources.OpenSnapshotFolderWindow_Error_Message, Resources.OpenSnapshotFolderWindow_Title);

            // A minimized main window is restored first so that Activate brings a visible window
            // to the front.
            if (owner.WindowState == WindowState.Minimized)
                owner.WindowState = WindowState.Normal;

            owner.Activate();
        }
    }
}
