/*
 * Drives a dialog that asks a selected server to generate a connection information file and saves
 * the result as a JSON file on disk. When the view loads, and again whenever the server selection
 * changes, it reloads three things: the user's manage-system permission, the server name used as
 * the default site name, and whether an API key already exists. The generate command shows a save
 * dialog, fetches the file content from the body-worn facade inside a progress view, writes it and
 * remembers the path. The open-folder command later uses that path to reveal the folder in the
 * shell.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Application.Settings;
using Client.Common.OS;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using CA.Core.FileSystem;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.VideoSourceHandling.Bodyworn;
using CA.Core.IO;
using IProgressService = Telvonex.UI.Controls.Progress.IProgressService;

namespace Client.Application.ConnectionFileSettingsExport
{
    public class ConnectionFileSettingsExportViewModel : ViewModelBase
    {
        private readonly IProgressService progressService;
        private readonly IGeneralClientSettings generalClientSettings;
        private readonly IViewService viewService;
        private readonly IBodyWornFacade bodyWornFacade;
        private readonly IDispatcherService dispatcherService;
        private readonly IServerInformationService serverInformationService;
        private readonly IUserPermissionService userPermissionService;
        /// <summary>
        /// Cached result of the last permission lookup for the selected server; it is read by the
        /// generate command's can-execute check and starts false until the first lookup finishes.
        /// </summary>
        private bool hasPermission;

        public ConnectionFileSettingsExportViewModel(IGeneralClientSettings generalClientSettings, IViewService viewService, IServerInformationService serverInformationService, DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider, IProgressService progressService, IBodyWornFacade bodyWornFacade, IDispatcherService dispatcherService, IUserPermissionService userPermissionService)
        {
            this.generalClientSettings = generalClientSettings;
            this.viewService = viewService;
            this.progressService = progressService;
            this.bodyWornFacade = bodyWornFacade;
            this.dispatcherService = dispatcherService;
            this.serverInformationService = serverInformationService;
            this.userPermissionService = userPermissionService;
            hasPermission = false;

            ShouldGenerateApiKey = true;

            // The server picker is built with a predicate over each server's permissions, so it
            // works with servers where CanManageSystem holds.
            var parameter = new ServerSelectionControlParameters(false, (permission) => permission.CanManageSystem);
            ServerSelectionViewModel = dialogServerSelectionViewModelProvider(parameter);

            // Generation is allowed only when validation passes (site name not null or empty, per
            // the rule registered below), the selected server is connected, and the cached
            // permission is true.
            GenerateFileCommand = new RelayCommandAsync(GenerateFileAsync, () => Validate() && SelectedServerIsConnected && hasPermission);
            OpenExportFolderCommand = new RelayCommand(OpenExportFolder);

            RegisterValidators(() => SiteName, new NotEmptyOrNullStringValidationRule());
        }

        public string SiteName { get => Get<string>(); set => Set(value); }
        public ServerId SelectedServerId => ServerSelectionViewModel.SelectedServerId;
        public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }
        public string LatestExportFile { get => Get<string>(); set => Set(value); }
        public ICommand GenerateFileCommand { get; }
        public bool ShouldGenerateApiKey { get => Get<bool>(); set => Set(value); }
        public bool DoesApiKeyExist { get => Get<bool>(); set => Set(value); }
        public ICommand OpenExportFolderCommand { get; }

        /// <summary>
        /// Evaluated on each access, so the command's can-execute check always asks the information
        /// service about the current selection.
        /// </summary>
        private bool SelectedServerIsConnected => serverInformationService.IsConnected(SelectedServerId);

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            // Subscribing first and then running the change handler once for the current selection
            // makes the initial state match what a later selection change would produce.
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            await OnSelectedServerChangedAsync(SelectedServerId);
        }

        public override async Task OnUnloadedAsync()
        {
            await base.OnUnloadedAsync();

            // Removes the handler added on load, so an unloaded view stops reacting to selection
            // changes.
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // Event handlers return void, so the task is passed to CrashOnFaulted instead of being
            // awaited.
            OnSelectedServerChangedAsync(e.SelectedServerId).CrashOnFaulted();
        }

        /// <summary>
        /// Refreshes permission, site name and API key state for one server; any non-fatal
        /// exception is logged as a warning and leaves the earlier values of whatever was not yet
        /// updated.
        /// </summary>
        private async Task OnSelectedServerChangedAsync(ServerId serverId)
        {
            try
            {
                hasPermission = await userPermissionService.CanManageSystemAsync(serverId);
                var serverInfo = serverInformationService.TryGetServerInformation(serverId);
                // An unknown server or a missing name yields an empty site name, which then fails
                // the not-empty validation and disables generation.
                SiteName = serverInfo?.Name ?? string.Empty;

                await SetApiKeyExistAsync(serverId);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Could not load permissions for server {serverId}. {e}");
            }
        }

        /// <summary>
        /// Only CommunicationException is caught here; DoesApiKeyExist then keeps its previous
        /// value, and other exceptions reach the caller's non-fatal handler.
        /// </summary>
        private async Task SetApiKeyExistAsync(ServerId serverId)
        {
            try
            {
                DoesApiKeyExist = await bodyWornFacade.DoesApiKeyExistsAsync(new ServerIdDto((Guid)serverId));
            }
            catch (CommunicationException ex)
            {
                Log.Error("Communication Exception occurred while getting if API key exists, {0}", ex);
            }
        }

        private async Task GenerateFileAsync()
        {
            var fileDialogSettings = GetSaveFileDialogSettings();
            // A cancelled dialog (false) and a null result both end the command without touching
            // LatestExportFile.
            if (viewService.ShowSaveFileDialog(this, fileDialogSettings) != true)
            {
                return;
            }

            // Cleared before the work starts, so the open-folder command never points at an
            // earlier file while this export is running or after it fails.
            LatestExportFile = string.Empty;

            await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.ConnectionFileSettingsView_Title;
                model.EnableExceptionHandling = true;
                model.Message = Resources.Configuration_ConnectionFileSettingsView_GeneratingFile;

                // The request is built from the current property values at the time the progress
                // work runs, not at the time the command was clicked.
                var request = new SwiftConnectionFileInfoDto((Guid)SelectedServerId)
                {
                    SiteName = SiteName,
                    ShouldGenerateApiKey = ShouldGenerateApiKey
                };

                var generatedResult = await bodyWornFacade.GenerateConnectionInfoFileAsync(request);

                // The false argument overwrites an existing file instead of appending; the save
                // dialog has already asked for confirmation through OverwritePrompt.
                using (var writer = new StreamWriter(fileDialogSettings.FileName, false))
                {
                    writer.Write(generatedResult);
                }

                LatestExportFile = fileDialogSettings.FileName;

                // Re-queried after generation, because a request with ShouldGenerateApiKey set may
                // change whether a key exists on the server.
                await SetApiKeyExistAsync(SelectedServerId);
            }, UserInteractionTelemetryResources.GeneratingFile);
        }

        private SaveFileDialogSettings GetSaveFileDialogSettings()
        {
            // Starts in the folder of the configured system description path; when
            // GetDirectoryName yields null, for example for a null path, it falls back to the
            // user's documents folder.
            var directoryPath = Path.GetDirectoryName(generalClientSettings.SystemDescriptionPath) ?? PathUtilities.GetSafePath(PathUtilities.GetMyDocumentsPath());

            return new SaveFileDialogSettings
            {
                AddExtension = true,
                Filter = "JSON files (*.json)|*.json",
                InitialDirectory = directoryPath,
                Title = Resources.Configuration_ConnectionFileSettingsView_SaveFileDialog_Title,
                FileName = "config.json",
                OverwritePrompt = true,
                RestoreDirectory = true,
                ValidateNames = true
            };
        }

        private void OpenExportFolder()
        {
            // Marshalled to the UI thread because the helper reads and changes the main window's
            // state.
            dispatcherService.DispatchOnUIThread(() => OpenExportFolder(System.Windows.Application.Current.MainWindow, LatestExportFile));
        }

        private static void OpenExportFolder(Window owner, string destinationFilePath)
        {
            // Opens the folder that holds the last exported file, not the file itself, with the
            // main window as owner for any error message.
            ShellProcess.Start(Path.GetDirectoryName(destinationFilePath), owner, Resources.OpenSnapshotFolderWindow_Error_Message, Resources.OpenSnapshotFolderWindow_Title);

            // A minimized main window is restored before activation so that it comes back into
            // view.
            if (owner.WindowState == WindowState.Minimized)
            {
                owner.WindowState = WindowState.Normal; 
            }
            owner.Activate();
        }
    }
}
