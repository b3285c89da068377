/*
 * Backs the offline licensing control with three commands. It exports a system description from
 * the server to a file the user picks, imports a license file the user selects into the server,
 * and opens the license portal in the browser. Refresh must be called with a LicenseStatus first:
 * it sets the server that all three commands act on and picks the description text. Each command
 * returns at once while that server is ServerId.Empty. Server calls and file I/O run inside the
 * progress service, which shows titles, messages and error text. The paths last chosen are kept to
 * seed the next file dialog.
 */
namespace Client.Configuration.License.Status
{
    using System;
    using CA.Core.IO;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using CA.Core.FileSystem;
    using CA.Core.Processes;
    using Client.Common.LicenseHandling;
    using Client.Common.Telemetering;
    using Client.Properties;
    using WindowsClientApi.Common.Licensing.SystemDescription;
    using WindowsClientApi.Common.ServerManagement;

    public class OfflineLicenseControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Combined with the server name, for example Description_Main. This is passed to
        /// PathUtilities.GetTimestampedFileName together with the .adf extension to build the
        /// suggested save name.
        /// </summary>
        private const string DefaultFileNamePrefix = "Description";

        private const string SystemDescriptionFileExtension = ".adf";

        /// <summary>
        /// Dialog filters use the label|pattern pairs of Windows file dialogs.
        /// </summary>
        private const string SystemDescriptionFileFilter = "System Description Files (*.adf)|*.adf";

        private const string LicenseStateFileFilter = @"Lumora License Files (*.alf)|*.alf";

        private readonly IOfflineSystemDescriptionFacade systemDescriptionFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly ILicenseStatusService licenseStatusService;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IClientLicenseManagementService clientLicenseManagementService;

        private readonly IProcessService processService;
        /// <summary>
        /// Full path of the last saved description file, offered as the initial directory of the
        /// next save dialog.
        /// </summary>
        private string initialSystemFilePath = string.Empty;
        /// <summary>
        /// Full path of the selected license file; it is read during import and offered as the
        /// initial directory of the next open dialog.
        /// </summary>
        private string licenseFilePath = string.Empty;
        private ServerId serverId;
        /// <summary>
        /// Set by Refresh; selects between register and manage description text.
        /// </summary>
        private bool isUnregisteredNvrOrUpgrade;

        public OfflineLicenseControlViewModel(IOfflineSystemDescriptionFacade systemDescriptionFacade, IServerInformationService serverInformationService, ILicenseStatusService licenseStatusService, IProgressService progressService, IViewService viewService, IClientLicenseManagementService clientLicenseManagementService, IProcessService processService)
        {
            this.systemDescriptionFacade = systemDescriptionFacade;
            this.serverInformationService = serverInformationService;
            this.licenseStatusService = licenseStatusService;
            this.progressService = progressService;
            this.viewService = viewService;
            this.clientLicenseManagementService = clientLicenseManagementService;
            this.processService = processService;
            ExportSystemFileCommand = new RelayCommandAsync(this.ExportSystemFileAsync);
            ImportLicenseStateCommand = new RelayCommandAsync(this.ImportLicenseStateAsync);
            OpenLicensePortalCommand = new RelayCommandAsync(this.OpenLicensePortalAsync);

            OfflineRegistrationAddress = "http://www.lumora.example/licenses";
        }

        public ICommand ExportSystemFileCommand { get; }
        public ICommand ImportLicenseStateCommand { get; }
        public ICommand OpenLicensePortalCommand { get; }

        public string OfflineRegistrationAddress { get; }

        public string Description
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Must run before the commands are useful, since they ignore the empty server id.
        /// </summary>
        public void Refresh(LicenseStatus license)
        {
            this.serverId = license.ServerId;
            this.SetIsUnregisteredNvrOrUpgradeInternal(license);
            this.SetControllerText(this.isUnregisteredNvrOrUpgrade);
        }

        private async Task ExportSystemFileAsync()
        {
            if (ServerId.Empty == this.serverId)
            {
                return;
            }

            Log.Info("Save system file clicked.");

            // A null description stops the export before the save dialog opens.
            var description = await this.GetSystemDescriptionFileAsync().ConfigureAwait(true);

            if (description == null)
            {
                return;
            }

            var dialogSettings = this.GetSaveFileDialogSettings();

            // The dialog returns a nullable bool, so both false and null count as cancel.
            if (this.viewService.ShowSaveFileDialog(this, dialogSettings) != true)
            {
                Log.Info("User pressed cancel in file save dialog.");
                return;
            }

            Log.Info("Saving system description to {0}", dialogSettings.FileName);

            // Remembered so the next export starts in the same place.
            this.initialSystemFilePath = dialogSettings.FileName;
            await this.WriteFileToDiskAsync(dialogSettings, description).ConfigureAwait(true);
        }

        private async Task<string> GetSystemDescriptionFileAsync()
        {
            return await this.progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.OfflineRegistrationDialogViewModel_Offline_Registration;
                model.Message = Resources.OfflineRegistrationDialogViewModel_DownloadRegistrationFile;
                model.AddErrorMessage<Exception>(Resources.OfflineRegistrationDialogViewModel_GetSystemDescriptionFailed);
                // The server id is converted to the DTO type the facade expects.
                return await this.systemDescriptionFacade.GetSystemDescriptionAsync((ServerIdDto)this.serverId, ct);
            }, UserInteractionTelemetryResources.ExportingSystemDescriptionFile).ConfigureAwait(true);
        }

        private SaveFileDialogSettings GetSaveFileDialogSettings()
        {
            // May be null when the server is unknown. The null name then interpolates as empty,
            // giving Description_ as the prefix.
            var serverInfo = this.serverInformationService.TryGetServerInformation(this.serverId);

            string serverName = serverInfo?.Name;

            return new SaveFileDialogSettings
            {
                AddExtension = true,
                DefaultExt = SystemDescriptionFileExtension,
                Filter = SystemDescriptionFileFilter,
                FileName = PathUtilities.GetTimestampedFileName($"{DefaultFileNamePrefix}_{serverName}", SystemDescriptionFileExtension, false),
                InitialDirectory = this.initialSystemFilePath,
                OverwritePrompt = true,
                RestoreDirectory = false,
                Title = Resources.OfflineRegistrationDialogViewModelSaveOfflineRegistrationFileDialog,
                ValidateNames = true
            };
        }

        private async Task<bool> WriteFileToDiskAsync(IFileDialogSettings fileDialogSettings, string systemDescription)
        {
            return await this.progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.OfflineRegistrationDialogViewModel_Offline_Registration;
                model.Message = Resources.OfflineRegistrationDialogViewModel_WriteFileToLocalStorage;
                model.AddErrorMessage<Exception>(Resources.OfflineRegistrationDialogViewModel_SaveSystemDescriptionFailed);

                // Overwrites any existing file, since append is false, and writes UTF-8 without a
                // byte order mark.
                using (var writer = new StreamWriter(fileDialogSettings.FileName, false, new UTF8Encoding(false)))
                {
                    await writer.WriteAsync(systemDescription);
                }

                // Reports success to the progress wrapper once the writer has been disposed and
                // the file closed.
                return true;
            }, UserInteractionTelemetryResources.WritingSystemFileDescriptionToStorage);
        }

        private async Task ImportLicenseStateAsync()
        {
            if (ServerId.Empty == this.serverId)
            {
                return;
            }

            // The file is chosen before any progress is shown; cancelling the dialog leaves the
            // server untouched.
            var hasSelectedFile = this.SelectLicenseStateFile();

            if (!hasSelectedFile)
            {
                return;
            }

            await this.progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.OfflineLicenseControlViewModel_ImportLicenseStateTitle;
                model.Message = Resources.OfflineLicenseControlViewModel_ImportLicenseState_Info;
                model.AddErrorMessage<Exception>(Resources.OfflineLicenseControlViewModel_ImportLicenseStateError);

                string base64LicenseState;

                // The whole file is read as UTF-8 text and passed on unchanged as the license
                // state string.
                using (var reader = new StreamReader(this.licenseFilePath, new UTF8Encoding(false)))
                {
                    base64LicenseState = await reader.ReadToEndAsync();
                }

                // Imported for the current server; failures surface through the error message
                // registered above.
                await this.licenseStatusService.ImportLicenseStateAsync(this.serverId, base64LicenseState, ct);
            }, UserInteractionTelemetryResources.ApplyingNewLicenseData).ConfigureAwait(true);
        }

        private bool SelectLicenseStateFile()
        {
            // Offers license files first and an all-files entry as a second filter.
            var settings = new OpenFileDialogSettings
            {
                Filter = LicenseStateFileFilter + $@"|{Resources.FileFilter_All_Files}|*.*",
                Title = Resources.OfflineLicenseControlViewModel_SelectLicenseStateFileTitle,
                InitialDirectory = this.licenseFilePath,
                RestoreDirectory = true,
                MultipleSelect = false
            };

            var result = this.viewService.ShowOpenFileDialog(this, settings);

            if (result != true)
            {
                return false;
            }

            // Stored only on confirm, so cancelling keeps the previous file path.
            this.licenseFilePath = settings.FileName;

            return true;
        }

        private async Task OpenLicensePortalAsync()
        {
            if (ServerId.Empty == this.serverId)
            {
                return;
            }

            Log.Info("Open license portal.");

            // Fallback used when the server cannot supply the portal address.
            Uri url = new("http://www.lumora.example/licenses");
            try
            {
                // Uses CancellationToken.None, so this request cannot be cancelled.
                // GetLicensePortalUrlAsync logs and rethrows CommunicationException, which is
                // caught below; any other exception propagates out of the command.
                url = await this.clientLicenseManagementService.GetLicensePortalUrlAsync(this.serverId, CancellationToken.None).ConfigureAwait(true);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                Log.Warn("Failed to get offline link to portal. {0}", e);
            }

            // Opens whichever address was obtained, the server's or the fallback.
            this.processService.TryOpen(url);
        }

        private void SetControllerText(bool isUnregisteredNvr)
        {
            // True selects the registration text, false the offline management text.
            this.Description = isUnregisteredNvr ? Resources.OfflineLicenseControlViewModel_Register_Description : Resources.OfflineLicenseControlViewModel_Manage_offline_Description;
        }

        private void SetIsUnregisteredNvrOrUpgradeInternal(LicenseStatus license)
        {
            // True only for an unregistered license on an NVR or upgraded system. For example,
            // Unregistered with IsNvr false and IsUpgraded true gives true, while any other
            // license mode gives false.
            this.isUnregisteredNvrOrUpgrade = license.LicenseMode == Client.Common.LicenseHandling.LicenseMode.Unregistered && (license.IsNvr || license.IsUpgraded);
        }
    }
}
