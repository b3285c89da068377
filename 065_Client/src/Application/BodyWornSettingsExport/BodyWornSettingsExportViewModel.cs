/*
 * Backs the body-worn settings export view by keeping a site name in step with the server chosen
 * in the shared server-selection control and writing a connection-info JSON file for that server
 * to a path the user picks. OnLoaded subscribes to selection changes and seeds SiteName from the
 * current selection, and OnUnloaded removes the handler. The generate command asks for a save
 * path, has the body-worn facade build the file content inside a progress dialog, then writes it
 * to disk. LatestExportFile records the written path so the open-folder command can show that
 * file's directory.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.UIDispatcher;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Settings;
using Client.Common.OS;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.ValidationRules;
using CA.Core.IO;
using Client.Properties;
using WindowsClientApi.VideoSourceHandling.Bodyworn;
using Telvonex.UI.Telemetry;

namespace Client.Application.BodyWornSettingsExport
{
    public class BodyWornSettingsExportViewModel : ViewModelBase
    {
        private readonly IProgressService progressService;
        private readonly IGeneralClientSettings generalClientSettings;
        private readonly IViewService viewService;
        private readonly IBodyWornFacade bodyWornFacade;
        private readonly IDispatcherService dispatcherService;
        private readonly IServerInformationService serverInformationService;

        public BodyWornSettingsExportViewModel(
            IGeneralClientSettings generalClientSettings,
            IViewService viewService,
            IServerInformationService serverInformationService,
            IProgressService progressService,
            IBodyWornFacade bodyWornFacade,
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            IDispatcherService dispatcherService)
        {
            ServerSelectionControlViewModel = serverSelectionControlViewModel;
            this.generalClientSettings = generalClientSettings;
            this.viewService = viewService;
            this.progressService = progressService;
            this.bodyWornFacade = bodyWornFacade;
            this.dispatcherService = dispatcherService;
            this.serverInformationService = serverInformationService;

            // The command can run only while the registered SiteName rule passes and the selected
            // server reports connected, so a blank site name or a lost connection disables
            // generation.
            GenerateFileCommand = new RelayCommandAsync(GenerateFileAsync, () => Validate() && SelectedServerIsConnected);
            OpenExportFolderCommand = new RelayCommand(OpenExportFolder);
            // A null or empty SiteName fails this rule, which is what Validate in the generate
            // command's condition reports.
            RegisterValidators(() => SiteName, new NotEmptyOrNullStringValidationRule());
        }

        public string SiteName { get => Get<string>(); set => Set(value); }
        public IConfigServerSelectionControlViewModel ServerSelectionControlViewModel { get; }
        #region Properties

        /// <summary>
        /// Holds the full path of the last file written; it is cleared at the start of each
        /// generation and stays empty until a write completes.
        /// </summary>
        public string LatestExportFile { get => Get<string>(); set => Set(value); }

        #endregion
        #region Commands

        public ICommand GenerateFileCommand { get; }
        public ICommand OpenExportFolderCommand { get; }

        #endregion

        #region Lifecycle

        public override void OnLoaded()
        {
            base.OnLoaded();
            ServerSelectionControlViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            // Calling the handler directly fills SiteName for a server that was selected before
            // the view loaded, not only on later changes.
            OnServerSelectionChanged(this, new ServerSelectionChangedEventArgs(ServerSelectionControlViewModel.SelectedServerId));
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Pairs with the subscription in OnLoaded, so a reload does not add a second handler
            // and the selection view model keeps no reference to this one after unload.
            ServerSelectionControlViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            var serverInfo = serverInformationService.TryGetServerInformation(e.SelectedServerId);
            // An unknown server yields null, so SiteName becomes empty and generation stays
            // disabled until a name is typed.
            SiteName = serverInfo?.Name ?? string.Empty;
        }

        #endregion

        #region Private

        private bool SelectedServerIsConnected => serverInformationService.IsConnected(ServerSelectionControlViewModel.SelectedServerId);

        private async Task GenerateFileAsync()
        {
            var fileDialogSettings = GetSaveFileDialogSettings();
            var result = viewService.ShowSaveFileDialog(this, fileDialogSettings);
            // The dialog result is a nullable bool, and only true continues; null or false means
            // no path was chosen, so nothing is written.
            if (result == null || result == false)
            {
                return;
            }

            // Clearing first means a failed generation or write leaves LatestExportFile empty
            // rather than pointing at an older file.
            LatestExportFile = string.Empty;
            await progressService
                .ShowProgressWithTelemetryAsync(
                    this,
                    async (model, ct) =>
                    {
                        model.Title = Resources.BodyWornSettingsView_Title;
                        model.EnableExceptionHandling = true;
                        model.Message = Resources.Configuration_BodyWornSettingsView_GeneratingFile;

                        // The DTO carries the selected server's id together with the current,
                        // possibly user-edited, site name.
                        var dto = new SwiftConnectionFileInfoDto((Guid)ServerSelectionControlViewModel.SelectedServerId)
                        {
                            SiteName = SiteName,
                        };
                        var fileContent = await bodyWornFacade.GenerateConnectionInfoFileAsync(dto);
                        // Passing false for append truncates any existing file at that path,
                        // matching the overwrite prompt set in the dialog settings; the path is
                        // read from the same settings object that was handed to the dialog.
                        using (var streamWriter = new StreamWriter(fileDialogSettings.FileName, false))
                        {
                            streamWriter.Write(fileContent);
                        }

                        // Set only after the writer is disposed, so it names a fully written file.
                        LatestExportFile = fileDialogSettings.FileName;
                    },
                    UserInteractionTelemetryResources.GeneratingFile);
        }

        private SaveFileDialogSettings GetSaveFileDialogSettings()
        {
            // GetDirectoryName returns null when SystemDescriptionPath is null or a root such as
            // C:\, and only then is My Documents used; for D:\Sys\desc.xml the dialog opens in
            // D:\Sys.
            string directory = Path.GetDirectoryName(generalClientSettings.SystemDescriptionPath)
                ?? PathUtilities.GetSafePath(PathUtilities.GetMyDocumentsPath());

            // The suggested name is config.json, and AddExtension appends .json when the user
            // types a name without one.
            return new SaveFileDialogSettings
            {
                AddExtension = true,
                Filter = "JSON files (*.json)|*.json",
                InitialDirectory = directory,
                Title = Resources.Configuration_BodyWornSettingsView_SaveFileDialog_Title,
                FileName = "config.json",
                OverwritePrompt = true,
                RestoreDirectory = true,
                ValidateNames = true,
            };
        }

        /// <summary>
        /// MainWindow is a UI object, so the work is marshalled to the UI thread; it uses whatever
        /// LatestExportFile holds when the delegate runs.
        /// </summary>
        private void OpenExportFolder() =>
            dispatcherService.DispatchOnUIThread(() => OpenExportFolder(System.Windows.Application.Current.MainWindow, LatestExportFile));

        private static void OpenExportFolder(Window owner, string destinationFilePath)
        {
            // Opens the folder containing the file through the shell, passing the owner window
            // plus the message and title resources meant for a failed start.
            ShellProcess.Start(
                Path.GetDirectoryName(destinationFilePath),
                owner,
                Resources.OpenSnapshotFolderWindow_Error_Message,
                Resources.OpenSnapshotFolderWindow_Title);

            // The main window is restored if minimized and then activated.
            if (owner.WindowState == WindowState.Minimized)
            {
                owner.WindowState = WindowState.Normal;
            }

            owner.Activate();
        }
        #endregion
    }
}
