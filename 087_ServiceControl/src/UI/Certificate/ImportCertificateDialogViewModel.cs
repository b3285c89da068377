/*
 * Drives the dialog that imports a server certificate, either from a PKCS#12 container with a
 * password or from a separate certificate file and key file with a key password. UseContainer
 * picks the mode. The browse commands fill the paths through an open-file dialog, and the preview
 * and import commands are enabled only when the current mode's paths are set. Preview and import
 * both read the files through GetNewCertificateFromFile. Import then hands the certificates to the
 * server certificate service inside a progress dialog and, on success, offers to restart the
 * server through a separately supplied restart command.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using ServiceControl.Certificate;
using ServiceControl.UI.Commands;
using ServiceControl.UI.ValidationRules;

namespace ServiceControl.UI.Certificate
{
    public class ImportCertificateDialogViewModel : DialogViewModelBase, IImportCertificateDialogViewModel
    {
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IServerCertificateService serverCertificateService;
        private readonly ICertificateFileService certificateFileService;
        /// <summary>
        /// A factory for the restart command, called once in CreateCommands so that each dialog
        /// holds its own instance.
        /// </summary>
        private readonly Func<RestartAcsServiceCommand> restartAcsServiceCommandProvider;

        public ImportCertificateDialogViewModel(IViewService viewService, IProgressService progressService, IServerCertificateService serverCertificateService, ICertificateFileService certificateFileService, Func<RestartAcsServiceCommand> restartAcsServiceCommandProvider)
        {
            this.viewService = viewService;
            this.progressService = progressService;
            this.serverCertificateService = serverCertificateService;
            this.certificateFileService = certificateFileService;
            this.restartAcsServiceCommandProvider = restartAcsServiceCommandProvider;

            CreateCommands();

            // The starting folder for the first browse; each successful browse replaces it with a
            // value derived from the chosen file.
            LastUsedDirPath = PathUtilities.GetSafePath("");

            // All three path fields get the same non-empty rule, whichever mode is active.
            RegisterValidators(() => CertificatePath, new NotEmptyStringValidation(Properties.Resources.CertificateImportDialog_PathValidation_Tooltip));
            RegisterValidators(() => KeyPath, new NotEmptyStringValidation(Properties.Resources.CertificateImportDialog_PathValidation_Tooltip));
            RegisterValidators(() => ContainerPath, new NotEmptyStringValidation(Properties.Resources.CertificateImportDialog_PathValidation_Tooltip));
        }

        #region Properties

        public ICommand ImportCertificateCommand { get; private set; }
        public ICommand PreviewCertificateCommand { get; private set; }
        public ICommand BrowseCertificateCommand { get; private set; }
        public ICommand BrowseKeyCommand { get; private set; }
        public ICommand BrowseContainerCommand { get; private set; }
        public bool UseContainer
        {
            get => Get<bool>();
            set
            {
                // Every assignment clears all paths and both passwords first, even when the value
                // does not change, so switching modes never carries a file over from the other
                // mode.
                ResetPathsAndPassword();
                Set(value);
            }
        }

        public string PasswordKey
        {
            get => Get<string>();
            set => Set(value);
        }

        public string PasswordContainer
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ContainerPath
        {
            get => Get<string>();
            set => Set(value);
        }

        public string CertificatePath
        {
            get => Get<string>();
            set => Set(value);
        }

        public string KeyPath
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Only RestartServer uses this command, after a successful import.
        /// </summary>
        private ICommand RestartServerCommand { get; set; }
        private string LastUsedDirPath { get; set; }

        #endregion

        #region Overrides

        public override async Task OnLoadedAsync()
        {
            // Assigning false also clears all inputs through the setter, so each load starts in
            // file-pair mode with empty fields.
            UseContainer = false;
            await base.OnLoadedAsync();
        }

        public override async Task OnUnloadedAsync()
        {
            // Clears the paths and passwords when the dialog unloads, so they are not kept in the
            // view model.
            ResetPathsAndPassword();
            await base.OnUnloadedAsync();
        }

        #endregion

        #region Private methods

        private void OpenPreviewDialog(X509Certificate2 certificate)
        {
            var details = CertificateDetailsHelper.GetCertificateDetailsViewModels(certificate);
            var viewModel = new PreviewCertificateDialogViewModel(details, isPreview: true);
            viewService.ShowDialog<PreviewCertificateDialogView>(this, viewModel);
        }

        private async Task ImportCertificateCommandAsync()
        {
            // Any answer other than Yes on the confirmation stops here, before any file is read.
            if (ShowWarningDialog() != MessageBoxResult.Yes)
            {
                return;
            }

            // Captured by the progress lambda; it stays Unknown if the lambda ends before the
            // import result is assigned.
            var importResult = CertificateOperationResult.Unknown;

            await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Properties.Resources.Certificate_Import_Title ?? string.Empty;
                model.Message = Properties.Resources.Certificate_Import_Message ?? string.Empty;

                // The import runs on the thread pool; the token only matters if cancellation
                // happens before that work starts.
                importResult = await ImportCertificateAsync(ct);

                model.AddErrorMessage<Exception>(Properties.Resources.Certificate_ImportError + ": " + GetErrorMessageFromImportResult(importResult));

                if (importResult != CertificateOperationResult.Success)
                {
                    // A failed result becomes an exception so the progress run ends as a failure,
                    // paired with the error message registered just above.
                    throw new CertificateException();
                }
            });

            // The restart prompt appears only after a successful import.
            if (importResult == CertificateOperationResult.Success)
            {
                RestartServer();
            }

            // Reached once the progress call returns, whatever importResult holds, and closes the
            // dialog with a true result.
            DialogResultCommand.Execute(true);
        }

        private Task<CertificateOperationResult> ImportCertificateAsync(CancellationToken ct) => Task.Run(ImportCertificate, ct);

        private CertificateOperationResult ImportCertificate()
        {
            // Reading files and importing share one result type, so a read failure such as
            // InvalidPassword is returned unchanged and the import is skipped.
            var newCertificateResult = GetNewCertificateFromFile(out var certificates);
            if (newCertificateResult != CertificateOperationResult.Success)
            {
                return newCertificateResult;
            }

            return serverCertificateService.TryImportCertificates(certificates);
        }

        private CertificateOperationResult GetNewCertificateFromFile(out X509Certificate2Collection certificates)
        {
            // Starts null and stays null on the PathNotFound and Unknown returns, so callers must
            // check the result before using the collection.
            certificates = null;

            if (UseContainer && !string.IsNullOrEmpty(ContainerPath))
            {
                // Container mode needs only the container path and its password; the key password
                // and PEM paths are ignored.
                return certificateFileService.TryReadPfxCertificates(ContainerPath, PasswordContainer, out certificates);
            }

            // File-pair mode needs both the certificate path and the key path; the key password
            // goes with the key file.
            if (!UseContainer && !string.IsNullOrEmpty(CertificatePath) && !string.IsNullOrEmpty(KeyPath))
            {
                return certificateFileService.TryReadPemCertificates(CertificatePath, KeyPath, PasswordKey, out certificates);
            }

            // Reaching this point means the active mode is missing a required path, so a path
            // error is reported and no read is attempted.
            if (string.IsNullOrEmpty(CertificatePath) || string.IsNullOrEmpty(KeyPath) || string.IsNullOrEmpty(ContainerPath))
            {
                return CertificateOperationResult.PathNotFound;
            }

            return CertificateOperationResult.Unknown;
        }

        private void ShowCertificateDetails()
        {
            var newCertificateResult = GetNewCertificateFromFile(out var certificates);
            // The certificate shown comes from CertificateHelper.GetLeafCertificate. Either a
            // failed read or a default result leads to the error box instead of the preview.
            var certificate = CertificateHelper.GetLeafCertificate(certificates);
            if (newCertificateResult != CertificateOperationResult.Success || certificate == default)
            {
                ShowPreviewErrorDialog(newCertificateResult);
                return;
            }

            OpenPreviewDialog(certificate);
        }

        private string GetErrorMessageFromImportResult(CertificateOperationResult result)
        {
            // Maps each failure to a localized message, using empty text when a resource is
            // missing. Success and any unlisted value get the Unknown text.
            return result switch
            {
                CertificateOperationResult.InvalidPassword => Properties.Resources.Certificate_ImportError_InvalidPassword ?? string.Empty,
                CertificateOperationResult.PathNotFound => Properties.Resources.Certificate_ImportError_PathNotFound ?? string.Empty,
                CertificateOperationResult.WeakRsaPrivateKey => Properties.Resources.Certificate_ImportError_WeakKey ?? string.Empty,
                CertificateOperationResult.ExpiredCertificate => Properties.Resources.Certificate_ImportError_ExpiredCertificate ?? string.Empty,
                CertificateOperationResult.NotYetValidCertificate => Properties.Resources.Certificate_ImportError_NotYetValidCertificate ?? string.Empty,
                CertificateOperationResult.Unknown => Properties.Resources.Certificate_ImportError_Unknown ?? string.Empty,
                _ => Properties.Resources.Certificate_ImportError_Unknown ?? string.Empty
            };
        }

        private void AddCertificateCommand()
        {
            CertificatePath = ShowImportDialog(
                $"{Properties.Resources.FileFilter_AllFiles}|*.*|{Properties.Resources.FileFilter_CertificateFiles}|*.cer;*.crt;*.pem",
                CertificatePath);
        }

        private void AddKeyCommand()
        {
            KeyPath = ShowImportDialog(
                $"{Properties.Resources.FileFilter_AllFiles}|*.*|{Properties.Resources.FileFilter_KeyFiles}|*.cer;*.crt;*.pem; *.key",
                KeyPath);
        }

        private void AddContainerCommand()
        {
            ContainerPath = ShowImportDialog(
                $"{Properties.Resources.FileFilter_AllFiles}|*.*|{Properties.Resources.FileFilter_PKCS12CertificateFiles}|*.pfx;*.p12",
                ContainerPath);
        }

        private string ShowImportDialog(string filter, string prevPath)
        {
            // FilterIndex 2 preselects the second filter entry. Every caller passes all files
            // first and a specific type list second, for example *.pfx;*.p12 for containers.
            var dialogSettings = new OpenFileDialogSettings()
            {
                Title = Properties.Resources.CertificateImportDialog_Title ?? string.Empty,
                Filter = filter,
                FilterIndex = 2,
                RestoreDirectory = true,
                MultipleSelect = false,
                InitialDirectory = LastUsedDirPath
            };

            var result = viewService.ShowOpenFileDialog(this, dialogSettings);
            // Cancelling returns the path that was already set, so a cancelled browse leaves the
            // field unchanged.
            if (result == false)
            {
                Telvonex.Core.Logging.Log.Debug("Aborted import server certificate file dialog.");
                return prevPath;
            }

            // Remembered as InitialDirectory for the next browse in any of the three fields.
            LastUsedDirPath = PathUtilities.GetSafePath(dialogSettings.FileName);

            return dialogSettings.FileName;
        }

        private void ResetPathsAndPassword()
        {
            ContainerPath = string.Empty;
            KeyPath = string.Empty;
            CertificatePath = string.Empty;
            PasswordContainer = string.Empty;
            PasswordKey = string.Empty;
        }

        private void CreateCommands()
        {
            RestartServerCommand = restartAcsServiceCommandProvider();
            // Import and preview share ArePathsNotEmpty as their CanExecute, so both stay disabled
            // until the active mode's paths are filled.
            ImportCertificateCommand = new RelayCommandAsync(ImportCertificateCommandAsync, ArePathsNotEmpty);
            PreviewCertificateCommand = new RelayCommand(ShowCertificateDetails, ArePathsNotEmpty);
            BrowseCertificateCommand = new RelayCommand(AddCertificateCommand);
            BrowseKeyCommand = new RelayCommand(AddKeyCommand);
            BrowseContainerCommand = new RelayCommand(AddContainerCommand);
        }

        /// <summary>
        /// For example, with UseContainer false, a certificate path that is set but an empty key
        /// path gives false.
        /// </summary>
        private bool ArePathsNotEmpty() => UseContainer
            ? !string.IsNullOrEmpty(ContainerPath)
            : !string.IsNullOrEmpty(CertificatePath) && !string.IsNullOrEmpty(KeyPath);

        private void ShowPreviewErrorDialog(CertificateOperationResult result)
        {
            viewService.ShowMessageBox(this,
                Properties.Resources.Certificate_PreviewError + ": " + GetErrorMessageFromImportResult(result),
                Properties.Resources.Certificate_PreviewError_Title ?? string.Empty,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        private MessageBoxResult ShowWarningDialog()
        {
            return viewService.ShowMessageBox(this,
                Properties.Resources.CertificateImportDialog_ImportCertificateConfirmation_Message,
                Properties.Resources.CertificateImportDialog_Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
        }


        private MessageBoxResult ShowRestartServerDialog()
        {
            return viewService.ShowMessageBox(this,
                Properties.Resources.CertificateImportDialog_RestartServer,
                Properties.Resources.CertificateImportDialog_Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
        }

        private void RestartServer()
        {
            // The prompt is shown only if the restart command can execute now; answering No skips
            // the restart.
            if (RestartServerCommand.CanExecute(null) && ShowRestartServerDialog() == MessageBoxResult.Yes)
            {
                RestartServerCommand.Execute(true);
            }
        }

        #endregion Private methods
    }
}
