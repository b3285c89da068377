/*
 * Backs the certificate panel. It shows the server certificate's ID, subject, validity dates and
 * expiry warning, and offers commands to copy the ID, import, generate, export or view the
 * certificate, and to relaunch as administrator. The constructor stores its services, subscribes
 * to service status changes, fills the certificate fields once and only then builds the commands.
 * PopulateCertificateInfo does all refreshing of the fields. It runs again whenever the service
 * reports Running, and after the import and generate flows finish, so the panel reflects what
 * those actions changed. Failures while reading are logged and turned into an error flag with dash
 * placeholders rather than thrown to the view.
 */
namespace ServiceControl.UI.Certificate
{
    using System;
    using System.ServiceProcess;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using CA.Core.ApplicationSettings;
    using CA.Core.FeatureToggling;
    using CA.Core.FileSystem;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Clipboard;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Modules.Uac;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using global::ServiceControl.Certificate;
    using CA.Core.Certificates;
    using global::ServiceControl.Process;
    using Properties;
    using UI.Commands;

    public class CertificateControlViewModel : ViewModelBase, ICertificateControlViewModel
    {
        public CertificateControlViewModel(
            IDevelopmentFeatures developmentFeatures,
            IServerCertificateService serverCertificateService,
            IServiceStatus serviceStatus,
            IClipboardService clipboardService,
            IViewService viewService,
            IProgressService progressService,
            IStartupService startupService,
            Func<IImportCertificateDialogViewModel> importCertificateDialogViewModelProvider,
            Func<RestartAcsServiceCommand> restartAcsServiceCommandProvider,
            IDispatcherService dispatcherService)
        {
            this.developmentFeatures = developmentFeatures;
            this.serverCertificateService = serverCertificateService;
            this.serviceStatus = serviceStatus;
            this.clipboardService = clipboardService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.startupService = startupService;
            this.restartAcsServiceCommandProvider = restartAcsServiceCommandProvider;
            // The import dialog view model is created once, here, and every later import dialog
            // receives this same instance.
            importCertificateDialogViewModel = importCertificateDialogViewModelProvider();
            
            // Subscribing first means a Running notification raised at any later point triggers a
            // refresh through ServiceStatusChangeHandler.
            Subscribe();
            // The fields are filled synchronously during construction, so the view sees the
            // current certificate state when it first binds.
            PopulateCertificateInfo();
            CreateCommands();
        }

        public ICommand RestartAsAdminCommand { get; private set; }
        public ICommand CopyCertificateIdCommand { get; private set; }
        public ICommand ImportCertificateCommand { get; private set; }
        public ICommand GenerateCertificateCommand { get; private set; }
        public ICommand ExportCertificateCommand { get; private set; }
        public ICommand ViewCertificateCommand { get; private set; }

        /// <summary>
        /// Holds the display form of the certificate ID, or a dash after SetErrorText when no
        /// certificate could be read.
        /// </summary>
        public string ServerCertificateId
        {
            get => Get<string>("ServerCertificateId");
            set => Set(value, "ServerCertificateId");
        }

        /// <summary>
        /// True when the last refresh could not produce a certificate ID. Only a refresh that
        /// reaches its end sets it back to false.
        /// </summary>
        public bool ServerCertificateError
        {
            get => Get<bool>("ServerCertificateError");
            set => Set(value, "ServerCertificateError");
        }

        public string CertificateValidTo
        {
            get => Get<string>("CertificateValidTo");
            set => Set(value, "CertificateValidTo");
        }

        public string CertificateValidFrom
        {
            get => Get<string>("CertificateValidFrom");
            set => Set(value, "CertificateValidFrom");
        }

        public string CertificateSubject
        {
            get => Get<string>("CertificateSubject");
            set => Set(value, "CertificateSubject");
        }

        /// <summary>
        /// Null when the certificate is neither expired nor close to expiry. Otherwise it holds one
        /// of two resource messages, and the expired one takes precedence.
        /// </summary>
        public string CertificateWarningText
        {
            get => Get<string>("CertificateWarningText");
            set => Set(value, "CertificateWarningText");
        }

        /// <summary>
        /// Evaluated on every read by asking the certificate service whether the folder exists;
        /// nothing is stored.
        /// </summary>
        public bool ServerCertificateFolderMissing => !serverCertificateService.ServerCertificateFolderExist();
        /// <summary>
        /// Also evaluated on every read, from the privileges of the running process.
        /// </summary>
        public bool IsAdmin => UacUtilities.HasAdminPrivileges();

        /// <summary>
        /// Used only by RestartServer after a certificate is generated. Its value comes from the
        /// injected provider in CreateCommands.
        /// </summary>
        private ICommand RestartServerCommand { get; set; }

        private void Subscribe()
        {
            serviceStatus.StatusChanged += ServiceStatusChangeHandler;
        }

        private void CopyCertificateId()
        {
            clipboardService.TrySetText(ServerCertificateId);
        }

        /// <summary>
        /// Only the Running state triggers a refresh; other states leave the last shown values in
        /// place.
        /// </summary>
        private void ServiceStatusChangeHandler(object sender, EventArgs e)
        {
            if (serviceStatus.CurrentStatus == ServiceControllerStatus.Running)
            {
                PopulateCertificateInfo();
            }
        }

        /// <summary>
        /// The CACertificatePinning development feature chooses between two modes. With pinning,
        /// only the ID is read from the server admin settings, and the subject, dates and warning
        /// keep their previous values. Without pinning, the leaf of the server certificate chain is
        /// read and every displayed field is filled from it.
        /// </summary>
        private void PopulateCertificateInfo()
        {
            try
            {
                string certificateId;
                if (developmentFeatures.CACertificatePinning)
                {
                    var serverAdminSettings = SettingsService.Get<IServerAdminSettings>();
                    certificateId = serverAdminSettings.GetCaCertificateId();

                    // A null, empty or whitespace-only ID counts as not found and stops the
                    // refresh with the error flag set.
                    if (string.IsNullOrWhiteSpace(certificateId))
                    {
                        Log.Warn("The server certificate ID was not found.");
                        ServerCertificateError = true;
                        return;
                    }
                }
                else
                {
                    // The returned operation result is not checked here. The null test on the leaf
                    // certificate below is what decides failure.
                    serverCertificateService.TryGetServerCertificates(out var serverCertificates);
                    var serverCertificate = CertificateHelper.GetLeafCertificate(serverCertificates);

                    if (serverCertificate == null)
                    {
                        Log.Warn("The server certificate was not found.");

                        ServerCertificateError = true;
                        SetErrorText();
                        return;
                    }

                    // The ID starts as the certificate's SHA-256 hash in hex form, which
                    // ServerCertificateIdConverter turns into its display form.
                    certificateId = ServerCertificateIdConverter.ToServerCertificateId(serverCertificate.GetCertHashString(System.Security.Cryptography.HashAlgorithmName.SHA256));
                    
                    CertificateSubject = serverCertificate.SubjectName.Name;
                    // GetEffectiveDateString gives the certificate's start of validity as a
                    // local-time string.
                    CertificateValidFrom = serverCertificate.GetEffectiveDateString();

                    var certificateValidTo = CertificateDetailsHelper.GetValidTo(serverCertificate);
                    CertificateValidTo = certificateValidTo;

                    // Expiry is tested first, so a certificate that passes both checks shows the
                    // expired warning, not the about-to-expire one.
                    if (CertificateHelper.IsCertificateExpired(serverCertificate))
                    {
                        CertificateWarningText = Resources.CertificateControl_CertificateWarningExpired;
                    }
                    else if (CertificateHelper.IsCertificateAboutToExpire(serverCertificate))
                    {
                        CertificateWarningText = Resources.CertificateControl_CertificateWarningValidity;
                    }
                    else
                    {
                        CertificateWarningText = null;
                    }
                }

                // Both modes meet here only on success, publishing the ID and clearing the error
                // flag.
                ServerCertificateId = certificateId;
                ServerCertificateError = false;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Any non-fatal exception, whether from settings, the certificate service or the
                // helpers, ends in the error state with dash placeholders instead of reaching the
                // view.
                ServerCertificateError = true;
                SetErrorText();
                Log.Warn(e);
            }
        }

        private void OpenImportCertificateDialog()
        {
            // The refresh below runs after ShowDialog returns, whatever the dialog's result, so a
            // completed import is reflected in the fields.
            viewService.ShowDialog<ImportCertificateDialogView>(this, importCertificateDialogViewModel);

            PopulateCertificateInfo();
        }

        /// <summary>
        /// Flow: ask for confirmation, generate and import a new certificate under a progress
        /// dialog, and offer a service restart only on success. Once confirmed, the fields are
        /// refreshed in every case, success or failure.
        /// </summary>
        private async Task GenerateNewCertificateCommandAsync()
        {
            var warningDialogResult = ShowWarningDialog();
            // Any answer other than Yes cancels before anything is generated.
            if (warningDialogResult != MessageBoxResult.Yes)
            {
                return;
            }

            var result = await GenerateRemotingCertificateAsync();
            if (result == CertificateOperationResult.Success)
            {
                RestartServer();
            }

            PopulateCertificateInfo();
        }

        private void ExportCertificate()
        {
            // Export is two dialogs in sequence: first the private-key choice, then the save
            // location. Cancelling either one ends the method before any export is attempted.
            var dialogViewModel = new ExportCertificatePrivateKeyDialogViewModel();
            var exportPrivateKeyDialogResult = viewService.ShowDialog<ExportCertificatePrivateKeyDialogView>(this, dialogViewModel);
            // Comparing with true treats every other dialog result as a cancel.
            if (exportPrivateKeyDialogResult != true)
            {
                Log.Info("User canceled export server certificate");
                return;
            }

            // The filter limits the save dialog to .pfx files, and the chosen path is read back
            // from FileName after the dialog closes.
            var saveFileDialogSettings = new SaveFileDialogSettings
            {
                Filter = "*.pfx|*.pfx",
                InitialDirectory = PathUtilities.GetSafePath(""),
                OverwritePrompt = true,
                RestoreDirectory = true,
                Title = Resources.CertificateExportDialog_Location_Title,
                ValidateNames = true
            };

            var showSaveFileDialogResult = viewService.ShowSaveFileDialog(this, saveFileDialogSettings);
            if (showSaveFileDialogResult != true)
            {
                return;
            }

            // IncludePrivateKey is the choice made in the first dialog, and the service writes the
            // file to the chosen path.
            var exportCertificateAsPfxResult = serverCertificateService.TryExportServerCertificateAsPfx(saveFileDialogSettings.FileName, dialogViewModel.IncludePrivateKey);
            if (exportCertificateAsPfxResult != CertificateOperationResult.Success)
            {
                ShowErrorDialog(Resources.CertificateExportDialog_Error, Resources.CertificateExportDialog_Title);
            }
            else
            {
                viewService.ShowMessageBox(this, Resources.CertificateExportDialog_Success, Resources.CertificateExportDialog_Title, MessageBoxButton.OK, MessageBoxImage.None);
            }
        }

        private void ViewCertificate()
        {
            // A failed read and a chain without a leaf certificate lead to the same error message.
            var validationResult = serverCertificateService.TryGetServerCertificates(out var serverCertificates);
            if (validationResult != CertificateOperationResult.Success)
            {
                ShowErrorDialog(Resources.CertificateViewDialog_ErrorMessage, Resources.PreviewCertificateDialog_Title_Details);
                return;
            }
            var serverCertificate = CertificateHelper.GetLeafCertificate(serverCertificates);
            if (serverCertificate == null)
            {
                ShowErrorDialog(Resources.CertificateViewDialog_ErrorMessage, Resources.PreviewCertificateDialog_Title_Details);
                return;
            }

            OpenViewCertificateDetailsDialog(CertificateHelper.GetLeafCertificate(serverCertificates));
        }

        private async Task<CertificateOperationResult> GenerateRemotingCertificateAsync()
        {
            // The result is captured inside the background work so the caller can read it after
            // the progress dialog ends. It stays Unknown if that work never runs.
            CertificateOperationResult result = CertificateOperationResult.Unknown;

            await progressService
                .ShowProgressAsync(
                    this,
                    async (model, ct) => 
                    {
                        model.Title = Resources.CertificateControlViewModel_GenerateCertificateConfirmation_Header;
                        model.Message = Resources.CertificateControlViewModel_GenerateCertificate_ProgressDialog_Message;
                        // Registers the message the progress dialog uses for exceptions, which is
                        // what the throw below relies on.
                        model.AddErrorMessage<Exception>(Resources.CertificateControlViewModel_GenerateCertificate_ProgressDialog_Error);

                        // Generation runs on a thread-pool thread, with the progress token passed
                        // to Task.Run, while the progress dialog is shown.
                        await Task.Run(()=> 
                        {
                            result = serverCertificateService.TryGenerateNewAndImportDefaultRemotingCertificate();
                            if (result != CertificateOperationResult.Success)
                            {
                                // Throwing on failure lets the registered error message apply. By
                                // this point result already holds the failing code that the caller
                                // checks.
                                throw new CertificateException("Failed to generate the remoting certificate.");
                            }
                        }, ct); 
                    }
                );

            return result;
        }

        private void RestartAsAdmin()
        {
            Log.Info("Try Restarting the application as administrator.");
            // RestartAsAdministrator reports whether a relaunch was started, and that outcome is
            // only logged.
            var restarted = startupService.RestartAsAdministrator(StartupOption.Normal);

            if (restarted)
            {
                Log.Info("Restarting...");
            }
        }

        private MessageBoxResult ShowWarningDialog()
        {
            return viewService.ShowMessageBox(this, Resources.CertificateControlViewModel_GenerateCertificateConfirmation_Message, Resources.CertificateControlViewModel_GenerateCertificateConfirmation_Header, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        private void OpenViewCertificateDetailsDialog(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            // The detail rows come from CertificateDetailsHelper, and the false argument is passed
            // to the preview dialog model as given.
            var dialogViewModel = new PreviewCertificateDialogViewModel(CertificateDetailsHelper.GetCertificateDetailsViewModels(certificate), false);
            viewService.ShowDialog<PreviewCertificateDialogView>(this, dialogViewModel);
        }

        private void ShowErrorDialog(string message, string header)
        {
            viewService.ShowMessageBox(this, message, header, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void SetErrorText()
        {
            // Puts a dash in the expiry date, subject and ID so the panel shows a placeholder in
            // the error state.
            CertificateValidTo = "-";
            CertificateSubject = "-";
            ServerCertificateId = "-";
        }

        private MessageBoxResult ShowRestartServerDialog()
        {
            return viewService.ShowMessageBox(this,
                Resources.CertificateImportDialog_RestartServer,
                Resources.CertificateControlViewModel_GenerateCertificateConfirmation_Header,
                MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        private void CreateCommands()
        {
            // Called last in the constructor, after the first refresh. RelayCommandAsync wraps the
            // async generate flow.
            CopyCertificateIdCommand = new RelayCommand(CopyCertificateId);
            ImportCertificateCommand = new RelayCommand(OpenImportCertificateDialog);
            GenerateCertificateCommand = new RelayCommandAsync(GenerateNewCertificateCommandAsync);
            ExportCertificateCommand = new RelayCommand(ExportCertificate);
            ViewCertificateCommand = new RelayCommand(ViewCertificate);
            RestartAsAdminCommand = new RelayCommand(RestartAsAdmin);
            // The restart command is a fresh instance from the provider and is not exposed to the
            // view.
            RestartServerCommand = restartAcsServiceCommandProvider();
        }

        private void RestartServer()
        {
            // The user is asked only when the restart command can run at that moment; otherwise no
            // restart is offered.
            if (RestartServerCommand.CanExecute(null))
            {
                var restartServerResult = ShowRestartServerDialog();
                if (restartServerResult == MessageBoxResult.Yes)
                {
                    // true is passed as the command parameter exactly as given.
                    RestartServerCommand.Execute(true);
                }
            }
        }

        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly IServerCertificateService serverCertificateService;
        private readonly IServiceStatus serviceStatus;
        private readonly IClipboardService clipboardService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IStartupService startupService;
        private readonly IImportCertificateDialogViewModel importCertificateDialogViewModel;
        private readonly Func<RestartAcsServiceCommand> restartAcsServiceCommandProvider;
    }
}
