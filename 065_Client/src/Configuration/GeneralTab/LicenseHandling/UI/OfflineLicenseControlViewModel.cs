/*
 * Backs the offline licensing panel for one server. It fetches a system description from the
 * server and saves it to a file the user picks. It reads a license file the user picks and sends
 * its text back to the server. It also opens a license portal page in the browser. Each of the
 * three commands runs one async method: server calls and file writes go through the progress
 * service, which is given a title, a message and an error text, while file choices go through the
 * view service dialogs. Two fields keep the last chosen save path and license path between runs,
 * and the IsUnregisteredNvrOrUpgrade flag decides the Header and Description texts.
 */
using Client.Configuration.License;
namespace Client.Configuration.GeneralTab.LicenseHandling.UI
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using CA.Core.IO;
    using Client.Common.LicenseHandling;
    using Client.Properties;
    using WindowsClientApi.Common.Licensing.SystemDescription;
    using WindowsClientApi.Common.ServerManagement;

    public class OfflineLicenseControlViewModel : ViewModelBase
    {
        private const string DefaultFileNamePrefix = "Description";
        private const string SystemDescriptionFileExtension = ".adf";
        /// <summary>
        /// Filter strings use the dialog format of display text, a bar, then the pattern;
        /// SelectLicenseStateFile appends an all-files pair to the license filter.
        /// </summary>
        private const string SystemDescriptionFileFilter = "System Description Files (*.adf)|*.adf";
        private const string LicenseStateFileFilter = "Vendor License Files (*.alf)|*.alf";

        private readonly IOfflineSystemDescriptionFacade systemDescriptionFacade;
        private readonly ILicenseStatusService licenseStatusService;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IClientLicenseManagementService clientLicenseManagementService;
        private readonly ServerId serverId;
        private readonly string serverName;
        /// <summary>
        /// Both paths start empty and change only after a dialog is confirmed; each is passed back
        /// as the initial directory of its dialog the next time.
        /// </summary>
        private string initialSystemFilePath = string.Empty;
        private string licenseFilePath = string.Empty;

        public OfflineLicenseControlViewModel(
            IOfflineSystemDescriptionFacade systemDescriptionFacade,
            ILicenseStatusService licenseStatusService,
            string serverName,
            ServerId serverId,
            bool isUnregisteredNvrOrUpgrade,
            IProgressService progressService,
            IViewService viewService,
            IClientLicenseManagementService clientLicenseManagementService)
        {
            this.systemDescriptionFacade = systemDescriptionFacade;
            this.licenseStatusService = licenseStatusService;
            this.serverName = serverName;
            this.progressService = progressService;
            this.viewService = viewService;
            this.clientLicenseManagementService = clientLicenseManagementService;
            this.serverId = serverId;
            // Assigned through the property rather than a field, so the setter also fills Header
            // and Description during construction.
            this.IsUnregisteredNvrOrUpgrade = isUnregisteredNvrOrUpgrade;

            this.ExportSystemFileCommand = new RelayCommandAsync(this.ExportSystemFileAsync);
            this.ImportLicenseStateCommand = new RelayCommandAsync(this.ImportLicenseStateAsync);
            this.OpenLicensePortalCommand = new RelayCommandAsync(this.OpenLicensePortalAsync);
            // Fallback portal address; OpenLicensePortalAsync keeps it when the server cannot be
            // asked for its own link.
            this.OfflineRegistrationAddress = "http://licenses.example/licenses";
        }

        public ICommand ExportSystemFileCommand { get; private set; }

        public ICommand ImportLicenseStateCommand { get; private set; }

        public ICommand OpenLicensePortalCommand { get; private set; }

        public string OfflineRegistrationAddress { get; private set; }

        public string Header
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public string Description
        {
            get
            {
                return this.Get<string>(DefaultFileNamePrefix);
            }

            set
            {
                this.Set(value);
            }
        }

        public bool IsUnregisteredNvrOrUpgrade
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                // Header and Description are replaced before the flag itself is stored, in both
                // the true and the false case.
                this.SetControllerText(value);
                this.Set(value);
            }
        }

        /// <summary>
        /// Runs the export in three steps: fetch the description text under a progress dialog, ask
        /// for a target file, then write it under a second progress dialog. A step that yields
        /// nothing ends the chain.
        /// </summary>
        private async Task ExportSystemFileAsync()
        {
            Log.Info("Save system file clicked.");

            var systemDescriptionFile = await this.GetSystemDescriptionFileAsync();
            // A null result means no description came back, so no save dialog is shown and nothing
            // is written.
            if (systemDescriptionFile == null)
            {
                return;
            }

            // saving file to disk needs to be done in UI task because file dialog need to be on the UI task too to prevent cross threaded access.
            var saveFileDialogSettings = this.GetSaveFileDialogSettings();
            var fileDialogSuccess = this.viewService.ShowSaveFileDialog(this, saveFileDialogSettings);
            // Any result other than true, such as a dismissed dialog, ends the export and leaves
            // the remembered path unchanged.
            if (fileDialogSuccess != true)
            {
                Log.Info("User pressed cancel in file save dialog.");
                return;
            }

            Log.Info("Saving system description to {0}", saveFileDialogSettings.FileName);
            // Remembered so the next save dialog opens from the last chosen location.
            this.initialSystemFilePath = saveFileDialogSettings.FileName;

            await this.WriteFileToDiskAsync(saveFileDialogSettings, systemDescriptionFile);
        }

        /// <summary>
        /// Wraps the server call in the progress service, casting the id to its DTO form and
        /// passing the progress cancellation token on to the facade.
        /// </summary>
        private async Task<string> GetSystemDescriptionFileAsync()
        {
            return await this.progressService.ShowProgressAsync(
                       this,
                       async (model, ct) =>
                           {
                               model.Title = Resources.OfflineRegistrationDialogViewModel_Offline_Registration;
                               model.Message = Resources.OfflineRegistrationDialogViewModel_DownloadRegistrationFile;
                               model.AddErrorMessage<Exception>(Resources.OfflineRegistrationDialogViewModel_GetSystemDescriptionFailed);

                               var systemDescription = await this.systemDescriptionFacade.GetSystemDescriptionAsync((ServerIdDto)this.serverId, ct);
                               return systemDescription;
                           });
        }

        private SaveFileDialogSettings GetSaveFileDialogSettings()
        {
            // OverwritePrompt asks before an existing file is replaced, and AddExtension with
            // DefaultExt adds .adf when the user types a bare name. The suggested name is built by
            // PathUtilities from the text Description_, the server name and the extension.
            var fileDialogSettings = new SaveFileDialogSettings
                                         {
                                             AddExtension = true,
                                             DefaultExt = SystemDescriptionFileExtension,
                                             Filter = SystemDescriptionFileFilter,
                                             FileName = PathUtilities.GetTimestampedFileName("Description_" + this.serverName, SystemDescriptionFileExtension, false),
                                             InitialDirectory = this.initialSystemFilePath,
                                             OverwritePrompt = true,
                                             RestoreDirectory = false,
                                             Title = Resources.OfflineRegistrationDialogViewModelSaveOfflineRegistrationFileDialog,
                                             ValidateNames = true
                                         };
            return fileDialogSettings;
        }

        /// <summary>
        /// Writes the whole description text to the chosen file inside a progress dialog, which is
        /// given its own error text for a failed write.
        /// </summary>
        private async Task<bool> WriteFileToDiskAsync(IFileDialogSettings fileDialogSettings, string systemDescription)
        {
            var success = await this.progressService.ShowProgressAsync(this, 
                async (model, ct) =>
                    {
                        model.Title = Resources.OfflineRegistrationDialogViewModel_Offline_Registration;
                        model.Message = Resources.OfflineRegistrationDialogViewModel_WriteFileToDisk;
                        model.AddErrorMessage<Exception>(Resources.OfflineRegistrationDialogViewModel_WriteFileToDiskFailed);

                        // The append flag is false, so an existing file is replaced rather than
                        // extended, and UTF8Encoding(false) writes UTF-8 without a byte order
                        // mark.
                        using (var sw = new System.IO.StreamWriter(fileDialogSettings.FileName, false, new System.Text.UTF8Encoding(false)))
                        {
                            await sw.WriteAsync(systemDescription);
                        }

                        return true;
                    });

            return success;
        }

        /// <summary>
        /// Asks for a file first and returns without any progress dialog if the user cancels;
        /// otherwise reads the chosen file and hands its text to the license status service for
        /// this server.
        /// </summary>
        private async Task ImportLicenseStateAsync()
        {
            var success = this.SelectLicenseStateFile();
            if (!success)
            {
                return;
            }

            await this.progressService.ShowProgressAsync(
                this,
                                           async (model, ct) =>
        {
            model.Title = Resources.OfflineLicenseControlViewModel_ImportLicenseStateTitle;
            model.Message = Resources.OfflineLicenseControlViewModel_ImportLicenseState_Info;
            model.AddErrorMessage<Exception>(
                Resources.OfflineLicenseControlViewModel_ImportLicenseStateError);

            string licenseState;
            // The path was set by SelectLicenseStateFile just before; the whole file is read into
            // one string and the reader is closed before the import call starts.
            using (var reader = new System.IO.StreamReader(this.licenseFilePath, new System.Text.UTF8Encoding(false)))
            {
                licenseState = await reader.ReadToEndAsync();
            }

            // The progress token is passed on, so cancelling the dialog can reach the import call.
            await this.licenseStatusService.ImportLicenseStateAsync(this.serverId, licenseState, ct);
        }
                                       );
        }

        /// <summary>
        /// Shows a single-file open dialog and, on confirmation, stores the path in
        /// licenseFilePath, which ImportLicenseStateAsync reads and the next dialog starts from. It
        /// returns false for anything but a confirmed choice.
        /// </summary>
        private bool SelectLicenseStateFile()
        {
            // The license filter comes before the all-files entry, so .alf files are the first
            // choice offered.
            var openFileDialogSettings = new OpenFileDialogSettings
                                             {
                                                 Filter = LicenseStateFileFilter + "|" + Resources.FileFilter_All_Files + "|*.*",
                                                 Title = Resources.OfflineLicenseControlViewModel_SelectLicenseStateFileTitle,
                                                 InitialDirectory = this.licenseFilePath,
                                                 RestoreDirectory = true,
                                                 MultipleSelect = false
                                             };

            var dialogResult = this.viewService.ShowOpenFileDialog(this, openFileDialogSettings);
            if (dialogResult != true)
            {
                return false;
            }

            this.licenseFilePath = openFileDialogSettings.FileName;

            return true;
        }

        /// <summary>
        /// Opens the portal with a link fetched from the server when possible, and otherwise with
        /// the fixed fallback address. Failures are logged, not shown to the user.
        /// </summary>
        private async Task OpenLicensePortalAsync()
        {
            Log.Info("Open license portal.");
            var url = new Uri(this.OfflineRegistrationAddress);
            try
            {
                // Only a CommunicationException keeps the fallback; any other exception from this
                // call is not caught here.
                url = await this.clientLicenseManagementService.GetLicensePortalUrlAsync(this.serverId, CancellationToken.None);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                Log.Warn("Failed to get offline link to portal. {0}", e);
            }

            // Process.Start runs on a pool thread through Task.Run. The three exception types
            // caught below are logged the same way, and any other type leaves the method.
            try
            {
                await Task.Run(() => Process.Start(url.AbsoluteUri));
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Log.Warn("Could not open system page in license portal in external browser: {0}", e);
            }
            catch (ObjectDisposedException e)
            {
                Log.Warn("Could not open system page in license portal in external browser: {0}", e);
            }
            catch (System.IO.FileNotFoundException e)
            {
                Log.Warn("Could not open system page in license portal in external browser: {0}", e);
            }
        }

        /// <summary>
        /// Chooses between the register pair and the manage pair of texts and writes Header and
        /// Description together, so both always belong to the same case.
        /// </summary>
        private void SetControllerText(bool isUnregisteredNvr)
        {
            if (isUnregisteredNvr)
            {
                this.Header = Resources.OfflineLicenseControlViewModel_Register_Header;
                this.Description = Resources.OfflineLicenseControlViewModel_Register_Description;
            }
            else
            {
                this.Header = Resources.OfflineLicenseControlViewModel_Manage_offline_Header;
                this.Description = Resources.OfflineLicenseControlViewModel_Manage_offline_Description;
            }
        }
    }
}
