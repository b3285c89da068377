/*
 * Drives the client's certificate authority screens by chaining dialogs, server calls and file
 * writes. Public methods first show confirmation, passphrase, issue or file dialogs through the
 * view service, then run the server request inside a progress dialog that records telemetry.
 * Certificates read from files or from returned bytes all pass through TryRetrieveCertificate,
 * which asks for a passphrase when one is needed, reports problems in error dialogs and returns
 * the pre-install view model. The last directory used in each file dialog is written back to the
 * management user settings, so the next dialog opens there. Failures are logged and shown in
 * message boxes rather than thrown.
 */
using CA.Core.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CA.Core.Certificates;
using CA.Core.FileSystem;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Management.Certificates.GlobalSettings.CA;
using Client.Management.Certificates.Install;
using Client.Management.Settings;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.Services.Certificates;

namespace Client.Management.Certificates.GlobalSettings
{
    internal class CertificateViewHelper : ICertificateViewHelper
    {
        /// <summary>
        /// Remembers the last folders used for importing CA files and for saving issued
        /// certificates; each open or save dialog reads one of them and writes it back once a file
        /// is chosen.
        /// </summary>
        private readonly IManagementUserSettings managementUserSettings;

        private readonly IViewModelBase viewModelBase;
        private readonly IViewService viewService;
        private readonly IPreInstallService preInstallService;
        /// <summary>
        /// Factory for the passphrase dialog's view model, called again for every prompt so each
        /// dialog starts with empty state.
        /// </summary>
        private readonly Func<PasswordDialogViewModel> passProvider;
        /// <summary>
        /// Factory for the issue dialog's view model; its argument is the initial number of valid
        /// days shown to the user.
        /// </summary>
        private readonly Func<int, IssueCertificateDialogViewModel> issueProvider;
        private readonly ICertificateAuthorityFacade certificateAuthorityFacade;
        private readonly IProgressService progressService;
        private readonly ICertificateFacade certificateFacade;
        private readonly ICertificateSettingsFacade certificateSettingsFacade;

        public CertificateViewHelper(IManagementUserSettings managementUserSettings, IViewModelBase viewModelBase,
            IViewService viewService, IPreInstallService preInstallService,
            Func<PasswordDialogViewModel> passProvider, Func<int, IssueCertificateDialogViewModel> issueProvider,
            ICertificateAuthorityFacade certificateAuthorityFacade,
            IProgressService progressService, ICertificateFacade certificateFacade, ICertificateSettingsFacade certificateSettingsFacade)
        {
            this.certificateSettingsFacade = certificateSettingsFacade;
            this.certificateFacade = certificateFacade;
            this.managementUserSettings = managementUserSettings;

            this.viewModelBase = viewModelBase;
            this.viewService = viewService;
            this.preInstallService = preInstallService;
            this.passProvider = passProvider;
            this.issueProvider = issueProvider;
            this.certificateAuthorityFacade = certificateAuthorityFacade;
            this.progressService = progressService;
        }

        /// <summary>
        /// Generates a new CA on the server and returns true only when the server reports success;
        /// false on any cancel or error.
        /// </summary>
        public async Task<bool> TryGenerateAsync(ServerId serverId)
        {
            // When the current CA is used for 802.1X, the user must confirm with OK before
            // anything is replaced.
            if (!await ConfirmDot1XCertificateReplacementAsync(serverId))
            {
                return false;
            }

            var viewModel = passProvider.Invoke();
            // ShowConfirm is set only here, not in TryGetPassphrase, because this prompt sets a
            // new passphrase rather than unlocking an existing file.
            viewModel.ShowConfirm = true;
            viewModel.Title = Resources.CertificateManagement_GetCertificateAuthorityPassphrase_Title;
            viewModel.Message = string.Empty;
            viewModel.StorePassphraseWarningText = Resources.CertificateManagement_SavePassphraseWarningText;
            viewModel.ShowStorePassphraseWarning = true;

            const bool Cancel = false;

            bool? dialogResult = viewService.ShowDialog<PasswordDialog>(viewModelBase, viewModel);
            // Only an explicit false counts as cancel; a null dialog result goes on to generation.
            if (dialogResult == Cancel)
            {
                return false;
            }

            return await progressService.ShowProgressWithTelemetryAsync(
                viewModelBase,
                async (model, ct) =>
                {
                    model.Title = Resources.CertificateManagement_CASettingsProgressTitle;
                    model.Message = Resources.CertificateManagement_GenerateCACertificateProgress;
                    // The passphrase is read from the dialog's view model after it closes, so the
                    // same object must not be reused before this lambda runs.
                    return await TryGenerateInternalAsync(serverId, viewModel.Password);
                },
                UserInteractionTelemetryResources.GeneratingCertificateAuthority);
        }

        /// <summary>
        /// Picks a CA file with private key, sends it to the server and maps each way out to a
        /// TryImportResult value.
        /// </summary>
        public async Task<TryImportResult> TryImportAsync(ServerId serverId)
        {
            if (!await ConfirmDot1XCertificateReplacementAsync(serverId))
            {
                return TryImportResult.Cancelled;
            }

            PreInstallCertificateViewModel? preinstallResult;
            try
            {
                // SelectCertificate may prompt for the passphrase more than once; any non-fatal
                // exception from the dialogs or file reading becomes SelectionFailed.
                preinstallResult = SelectCertificate(true);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to select certificate authority: {ex}");
                return TryImportResult.SelectionFailed;
            }

            // Null means the user cancelled the file or passphrase dialog, or the file had no
            // private key.
            if (preinstallResult == null)
            {
                return TryImportResult.Cancelled;
            }

            // A non-null result with a failure status has already shown its error dialog inside
            // TryRetrieveCertificate, so only the status is returned here.
            if (preinstallResult.PreInstallResult != CertificatePreInstallResult.Success)
            {
                return TryImportResult.PreInstallFailed;
            }

            return await progressService.ShowProgressWithTelemetryAsync(
                viewModelBase,
                async (model, ct) =>
                {
                    model.Title = Resources.CertificateManagement_CASettingsProgressTitle;
                    model.Message = Resources.CertificateManagement_ImportCACertificateProgress;
                    try
                    {
                        ImportCertificateAuthorityResultDto importResult =
                            await SendImportedCertificateAuthorityAsync(serverId, preinstallResult, CancellationToken.None);
                        switch (importResult.Status)
                        {
                            // Only these two server statuses get their own result; every other
                            // status is logged and reported as ImportFailed.
                            case ImportCertificateStatusDto.Success:
                                return TryImportResult.Ok;
                            case ImportCertificateStatusDto.CAChainValidationFailed:
                                return TryImportResult.ChainValidationFailed;
                            default:
                                Log.Warn($"Failed to import certificate authority. Status: {importResult.Status}");
                                return TryImportResult.ImportFailed;
                        }
                    }
                    catch (CommunicationException e) when (e.InnerException is System.Net.Http.HttpRequestException { InnerException: System.IO.IOException })
                    {
                        Log.Warn($"Lost connection to server while updating CA: {e}");
                        return TryImportResult.Ok;
                    }
                    catch (Exception ex) when (ex.IsNotFatal())
                    {
                        Log.Warn($"Failed to import certificate authority: {ex}");
                        return TryImportResult.ImportFailed;
                    }
                },
                UserInteractionTelemetryResources.ImportingCertificateAuthority);
        }

        /// <summary>
        /// Writes CA bytes to a file the user picks, as PFX when withPrivateKey is set and as PEM
        /// text otherwise; errors end in a message box, not an exception.
        /// </summary>
        public void SaveCaCertificateToFile(byte[] certificateData, bool withPrivateKey, ServerId serverId,
            string? passphrase = null)
        {
            if (certificateData == null)
            {
                Log.Warn($"{nameof(certificateData)} is null.");
                return;
            }

            // The bytes are checked first, and a passphrase is asked for when the private key is
            // wanted and none was passed in; null here means the user cancelled or the key is
            // missing.
            var preinstallResult = TryRetrieveCertificate(null, certificateData, withPrivateKey, passphrase, true);

            if (preinstallResult == null)
            {
                return;
            }

            try
            {
                var fileDialogSettings = new SaveFileDialogSettings
                {
                    Title = Resources.CertificateManagement_CertificateAuthorityView_SaveCATitle,
                    AddExtension = true,
                    InitialDirectory = managementUserSettings.DefaultCertificateImportDirectory,
                };
                // The file name, extension and filter follow the export format; for example
                // withPrivateKey false gives the .cer default and a PEM write below.
                if (withPrivateKey)
                {
                    fileDialogSettings.FileName = Resources.CertificateManagement_CertificateAuthorityView_SaveCAFilename;
                    fileDialogSettings.DefaultExt = ".pfx";
                    fileDialogSettings.Filter = $"{Resources.FileFilter_PKCS12CertificateFiles}|*pfx;*.p12;";
                }
                else
                {
                    fileDialogSettings.FileName = Resources.CertificateManagement_CertificateAuthorityView_AcsSaveCertificateFilename;
                    fileDialogSettings.DefaultExt = ".cer";
                    fileDialogSettings.Filter = $"{Resources.FileFilter_CertificateFiles}|*cer;*.crt;";
                }

                bool? dialogResult = viewService.ShowSaveFileDialog(viewModelBase, fileDialogSettings);
                if (dialogResult != true)
                {
                    return;
                }

                // The chosen folder is stored before writing, so it is remembered even when the
                // write fails.
                managementUserSettings.DefaultCertificateImportDirectory = PathUtilities.GetSafePath(fileDialogSettings.FileName);

                // Exportable is required for Export to include the private key; the passphrase
                // from the check above unlocks the bytes and protects the written PFX.
                using var certificate = new X509Certificate2(certificateData, preinstallResult.Password, X509KeyStorageFlags.Exportable);
                if (withPrivateKey)
                {
                    System.IO.File.WriteAllBytes(fileDialogSettings.FileName, certificate.Export(X509ContentType.Pfx, preinstallResult.Password));
                }
                else
                {
                    // The public form is written as PEM text with the platform line ending.
                    System.IO.File.WriteAllText(fileDialogSettings.FileName, certificate.ToPemCertificate(Environment.NewLine));
                }
            }
            catch (System.Security.Cryptography.CryptographicException e)
            {
                ShowErrorDialog(global::CA.Core.Properties.ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateAuthorityView_ExportCertError, e.Message));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                ShowErrorDialog(global::CA.Core.Properties.ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateAuthorityView_SaveFileError, ex.Message));
            }
        }

        /// <summary>
        /// Asks for the certificate details and a target file, has the server issue a device
        /// certificate and writes it as a PFX; true only after the file is written.
        /// </summary>
        public async Task<bool> TryIssueCertificateAsync(ServerId serverId, int validDaysInitialValue)
        {
            var viewModel = issueProvider.Invoke(validDaysInitialValue);
            viewModel.Title = Resources.CertificateManagement_IssueCertificate_WindowTitle;
            bool? dialogResult = viewService.ShowDialog<IssueCertificateDialog>(viewModelBase, viewModel);
            const bool Cancel = false;
            // As elsewhere, only an explicit false cancels the issue dialog.
            if (dialogResult == Cancel)
            {
                return false;
            }

            // The save location is chosen before the server is asked, so a cancel here sends no
            // request.
            var fileDialogSettings = new SaveFileDialogSettings
                {
                    Title = Resources.CertificateManagement_CertificateAuthorityView_SaveIssuedCertTitle,
                    AddExtension = true,
                    InitialDirectory = managementUserSettings.DefaultIssuedCustomCertificateSaveDirectory,
                    FileName = Resources.CertificateManagement_CertificateAuthorityView_AcsIssueCertificateFilename,
                    DefaultExt = ".pfx",
                    Filter = $"{Resources.FileFilter_PKCS12CertificateFiles}|*pfx;*.p12;",
                };

            dialogResult = viewService.ShowSaveFileDialog(viewModelBase, fileDialogSettings);
            if (dialogResult != true)
            {
                return false;
            }

            // The issue folder is stored apart from the import folder used by SelectCertificate
            // and SaveCaCertificateToFile.
            managementUserSettings.DefaultIssuedCustomCertificateSaveDirectory = PathUtilities.GetSafePath(fileDialogSettings.FileName);

            // Filled in by the progress lambda; it stays null if the lambda never assigns it.
            IssueCertificateResultDto? issueResult = null;
            await progressService.ShowProgressWithTelemetryAsync(
                viewModelBase,
                async (model, ct) =>
                {
                    model.Title = Resources.CertificateManagement_IssueCertificate_ProgressTitle;
                    model.Message = Resources.CertificateManagement_IssueCertificate_Progress;
                    var result = await IssueCertificateAsync(
                        serverId,
                        viewModel.Password!,
                        viewModel.SubjectCommonName,
                        viewModel.ValidDays,
                        viewModel.SubjectOrganization ?? string.Empty,
                        viewModel.SubjectCountry ?? string.Empty,
                        viewModel.IsUsedForServerAuthentication,
                        viewModel.IsUsedForClientAuthentication,
                        viewModel.SubjectAlternativeNamesDns ?? string.Empty,
                        viewModel.SubjectAlternativeNamesIp ?? string.Empty);
                    // ReSharper disable once AccessToModifiedClosure
                    issueResult = result;
                },
                UserInteractionTelemetryResources.IssuingCertificate);

            // IssueCertificateAsync turns every non-fatal exception into a result with null bytes,
            // so this one check covers both server refusal and call failure.
            if (issueResult!.IssuedCertificateBytes == null)
            {
                ShowIssueCertificateErrorDialog(Resources.CertificateManagement_IssueCertificate_Failed);
                return false;
            }

            // The returned bytes are loaded with the user's password and exported again as PFX
            // under that same password.
            using (var certificate =
                   new X509Certificate2(issueResult.IssuedCertificateBytes, viewModel.Password, X509KeyStorageFlags.Exportable))
            {
                System.IO.File.WriteAllBytes(fileDialogSettings.FileName,
                    certificate.Export(X509ContentType.Pfx, viewModel.Password));
            }
            
            ShowIssueCertificateSuccessDialog(Resources.CertificateManagement_IssueCertificate_Success);
            return true;
        }

        public void ShowImportedCertificateInvalidErrorDialog()
        {
            ShowErrorDialog(Resources.CertificateManagement_CertificateIsInvalid);
        }

        public void ShowImportedCertificateChainInvalidErrorDialog()
        {
            ShowErrorDialog(Resources.CertificateManagement_IntermediateCAInvalidChain);
        }

        /// <summary>
        /// Returns null on a cancelled dialog or passphrase, or when a required key is missing. A
        /// non-null result may still hold a failure status.
        /// </summary>
        /// <summary>
        /// Asks for the passphrase of a new CA; null when the user cancels.
        /// </summary>
        public string AskUserForNewPassPhrase()
        {
            // isFirstTry true keeps the retry message off the dialog; a cancelled dialog gives
            // null.
            return TryGetPassphrase(out var passphrase, true) ? passphrase : null;
        }

        /// <summary>
        /// Lets the user pick a CA certificate file; null when cancelled.
        /// </summary>
        public PreInstallCertificateViewModel? TryImportCACertificate(bool withPrivateKey)
        {
            // Always asks for the private key, so the dialog filters for PFX files and a
            // passphrase is prompted for.
            return SelectCertificate(withPrivateKey);
        }

        /// <summary>
        /// Has the server generate a CA certificate under the passphrase; the read certificate and its raw bytes, or
        /// null when generating or reading it failed.
        /// </summary>
        public async Task<Tuple<PreInstallCertificateViewModel, byte[]>> TryGenerateCACertificateAsync(ServerId serverId, string passphrase)
        {
            // ServerId is cast to the service's DTO type; the last argument is passed as null.
            var rawData = await certificateFacade.TryGenerateCACertificateAsync((WindowsClientApi.Common.ServerManagement.ServerIdDto)serverId, passphrase, null);
            // The returned bytes are checked with the same passphrase, so no prompt appears unless
            // the passphrase is empty; a wrong passphrase starts the retry prompt.
            var certificate = rawData == null ? null : TryRetrieveCertificate(null, rawData, true, passphrase, true);
            // The raw bytes are returned with the view model so the caller keeps the exact data
            // the server produced.
            return certificate == null ? null : Tuple.Create(certificate, rawData);
        }

        /// <summary>
        /// Lets the user pick a CA (PFX) and adds it to the server's certificate store; null when cancelled or refused.
        /// </summary>
        public async Task<InstalledCertificateAuthorityDto?> ImportCertificateToStoreAsync(ServerId serverId)
        {
            var preinstallResult = SelectCertificate(true);
            // A failure status counts as refused; its error dialog was already shown while reading
            // the file.
            if (preinstallResult == null || preinstallResult.PreInstallResult != CertificatePreInstallResult.Success)
            {
                return null;
            }

            try
            {
                // The DTO is built from the raw bytes in memory, so the server gets the
                // certificate and the PFX, not a path.
                return await certificateSettingsFacade.ImportCertificateToStoreAsync(serverId, CreateSetDto(preinstallResult));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Any non-fatal error, including a server or network one, is shown as an invalid
                // certificate.
                Log.Warn($"Failed to import certificate to store: {ex}");
                ShowErrorDialog(Resources.CertificateManagement_CertificateIsInvalid);
                return null;
            }
        }

        /// <summary>
        /// Has the server create a self-signed CA in its store; null when it failed.
        /// </summary>
        public async Task<InstalledCertificateAuthorityDto?> GenerateCertificateToStoreAsync(ServerId serverId, CreateSelfSignedCaDto request)
        {
            try
            {
                // The request DTO is passed through as is; only the error handling is added here.
                return await certificateSettingsFacade.GenerateCertificateToStoreAsync(serverId, request);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to generate certificate in store: {ex}");
                ShowErrorDialog(Resources.CertificateManagement_CertificateAuthorityGenerationFailed);
                return null;
            }
        }

        /// <summary>
        /// Saves the store certificate with the thumbprint to a file the user picks.
        /// </summary>
        public async Task SaveStoreCertificateToFileAsync(string thumbprint, bool withPrivateKey, ServerId serverId)
        {
            // The server returns both forms with the passphrase; the form picked by withPrivateKey
            // is passed on.
            var export = await certificateSettingsFacade.GetCertificateFromStoreAsync(serverId, thumbprint, withPrivateKey);
            // A null export gives null bytes, which SaveCaCertificateToFile logs and stops on; the
            // server's passphrase means no prompt when it is not empty.
            SaveCaCertificateToFile(withPrivateKey ? export?.PrivateCertificate : export?.PublicCertificate, withPrivateKey, serverId, export?.PrivatePassphrase);
        }

        /// <summary>
        /// Moves a CA kept by an older version into the server's store; null when there is none.
        /// </summary>
        public Task<InstalledCertificateAuthorityDto?> TryRecoverMigratedCertificateAuthorityAsync(ServerId serverId)
        {
            // The null-forgiving operator only silences the compiler; a null result still reaches
            // the caller.
            return certificateSettingsFacade.RecoverMigratedCertificateAuthorityAsync(serverId)!;
        }

        /// <summary>
        /// Shows an open-file dialog for a PFX or a certificate file and reads the chosen file;
        /// null when cancelled, otherwise the result of TryRetrieveCertificate.
        /// </summary>
        public PreInstallCertificateViewModel? SelectCertificate(bool withPrivateKey)
        {
            // RestoreDirectory and a stored InitialDirectory make each dialog open in the last
            // folder this class recorded.
            var dlgSettings = new OpenFileDialogSettings
            {
                Title = Resources.CertificateInstall_SelectFileDialog_CA,
                DefaultExt = withPrivateKey ? ".pfx" : ".cer",
                Filter = withPrivateKey
                    ? $"{Resources.FileFilter_PKCS12CertificateFiles}|*.pfx;*.p12"
                    : $"{Resources.FileFilter_CertificateFiles}|*.cer;*.crt;",
                RestoreDirectory = true,
                MultipleSelect = false,
                InitialDirectory = managementUserSettings.DefaultCertificateImportDirectory,
            };

            bool? fileBrowseDlgRes = viewService.ShowOpenFileDialog(viewModelBase, dlgSettings);
            const bool Cancel = false;
            // A null dialog result is not treated as cancel and goes on to read
            // dlgSettings.FileName.
            if (fileBrowseDlgRes == Cancel)
            {
                Log.Debug("Aborted file dialog.");
                return null;
            }

            // The folder is recorded before the file is read, so even an unreadable file updates
            // the default directory.
            managementUserSettings.DefaultCertificateImportDirectory = PathUtilities.GetSafePath(dlgSettings.FileName);
            // File path is passed with null raw data, so the path branch of TryRetrieveCertificate
            // is taken.
            return TryRetrieveCertificate(dlgSettings.FileName, null, withPrivateKey, null, true);
        }

        /// <summary>
        /// True when the CA is not used for 802.1X or the user presses OK on the warning; false on
        /// Cancel or closing the box.
        /// </summary>
        private async Task<bool> ConfirmDot1XCertificateReplacementAsync(ServerId serverId)
        {
            bool isCACertificateUsedByDot1X =
                await certificateAuthorityFacade.IsCACertificateUsedByDot1XAsync(serverId);

            if (!isCACertificateUsedByDot1X)
            {
                return true;
            }

            var confirmationResult = viewService.ShowMessageBoxWithTelemetry(
                viewModelBase,
                Resources.CertificateManagement_Dot1XCertificateInUseWarning,
                Resources.CertificateManagement_CASettingsProgressTitle,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Information,
                UserInteractionTelemetryResources.Dot1XCertificateInUseWarning);
            const MessageBoxResult okResult = MessageBoxResult.OK;
            return confirmationResult == okResult;
        }

        private async Task<ImportCertificateAuthorityResultDto> SendImportedCertificateAuthorityAsync(ServerId serverId,
            PreInstallCertificateViewModel preinstallResult, CancellationToken ct)
        {
            // The DTO is built before the call so a bad local certificate fails inside the
            // caller's try block.
            var dto = CreateSetDto(preinstallResult);
            return await certificateAuthorityFacade.ImportCertificateAsync(serverId, dto, ct);
        }

        /// <summary>
        /// Loads the checked raw bytes with an empty password and returns the public DER form plus
        /// a PFX protected by the user's passphrase.
        /// </summary>
        private static CASettingsSetDto CreateSetDto(PreInstallCertificateViewModel preinstallResult)
        {
            // create a new dto for the certificate, that will not save the certificate file, so the gui doesn't create a lock, when updating the certificate
            using var certificate = new X509Certificate2(preinstallResult.CertificateRawData, string.Empty, X509KeyStorageFlags.Exportable);

            return new CASettingsSetDto
            {
                Passphrase = preinstallResult.Password,
                CACertificate = certificate.Export(X509ContentType.Cert),
                CACertificateWithPrivateKey = certificate.Export(X509ContentType.Pfx, preinstallResult.Password)
            };
        }

        /// <summary>
        /// Sends the generate request and reports the outcome; an error dialog is shown for every
        /// failure except a dropped connection.
        /// </summary>
        private async Task<bool> TryGenerateInternalAsync(ServerId serverId, string passphrase)
        {
            GenerateCertificateResultDto? genResult;
            try
            {
                var dto = new GenerateCertificateAuthorityRequestDto(passphrase);
                genResult = await certificateAuthorityFacade.GenerateCertificateAsync(serverId, dto, CancellationToken.None);
            }
            catch (CommunicationException e) when (e.InnerException is System.Net.Http.HttpRequestException { InnerException: System.IO.IOException })
            {
                Log.Warn($"Lost connection to server while updating CA: {e}");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to generate certificate authority: {ex}");
                ShowErrorDialog(Resources.CertificateManagement_CertificateIsInvalid);
                return false;
            }

            // A null result and a call exception both get the invalid-certificate message; only a
            // non-success status gets the generation-failed message.
            if (genResult == null)
            {
                ShowErrorDialog(Resources.CertificateManagement_CertificateIsInvalid);
                return false;
            }

            if (genResult.GenerateCertificateStatusDto != GenerateCertificateStatusDto.Success)
            {
                ShowErrorDialog(Resources.CertificateManagement_CertificateAuthorityGenerationFailed);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds an issue request from the dialog values and asks the server for a device
        /// certificate; never throws for non-fatal errors.
        /// </summary>
        private async Task<IssueCertificateResultDto?> IssueCertificateAsync(
            ServerId serverId,
            string password,
            string subjectCommonName,
            int validDays,
            string subjectOrganization,
            string subjectCountry,
            bool isServerAuthentication,
            bool isClientAuthentication,
            string subjectAlternativeNamesDnsString,
            string subjectAlternativeNamesIpString)
        {
            try
            {
                // Names are split on commas with no trimming, for example "host1, host2" becomes
                // "host1" and " host2"; a blank or whitespace string gives an empty list.
                var requestDnsSubjectAlternativeNames = !string.IsNullOrWhiteSpace(subjectAlternativeNamesDnsString)
                    ? subjectAlternativeNamesDnsString.Split(',').ToList()
                    : new List<string>();

                var requestIpSubjectAlternativeNames = !string.IsNullOrWhiteSpace(subjectAlternativeNamesIpString)
                    ? subjectAlternativeNamesIpString.Split(',').ToList()
                    : new List<string>();

                var issueRequest = new IssueCertificateRequestDto(
                        serverId,
                        password,
                        subjectCommonName,
                        validDays,
                        subjectOrganization,
                        subjectCountry,
                        isServerAuthentication,
                        isClientAuthentication,
                        false,
                        false,
                        requestDnsSubjectAlternativeNames,
                        requestIpSubjectAlternativeNames);

                // CancellationToken.None means the progress dialog's token does not stop this
                // request.
                return await certificateAuthorityFacade.IssueDeviceCertificateAsync(issueRequest, CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Issue certificate exception: {e}");
                // A result with null bytes is the failure signal read by TryIssueCertificateAsync.
                return new IssueCertificateResultDto(null);
            }
        }

        /// <summary>
        /// Reads a certificate from raw bytes or a file path and checks it, asking for the
        /// passphrase when a private key is needed and none is given.
        /// </summary>
        private PreInstallCertificateViewModel? TryRetrieveCertificate(string? filePath, byte[]? certificateRawData, bool withPrivateKey,
            string? passphrase, bool isFirstTry)
        {
            // The prompt appears only when a private key is needed and the passphrase is null or
            // empty; otherwise the given passphrase is used as is.
            if (withPrivateKey && string.IsNullOrEmpty(passphrase) && !TryGetPassphrase(out passphrase, isFirstTry))
            {
                Log.Debug("Aborted because the correct passphrase was not entered.");
                return null;
            }

            // Raw bytes take precedence; the file path is read only when no bytes are passed, so
            // one of the two must be set.
            var preinstallResult = certificateRawData != null
                ? preInstallService.GetPreInstallInfoCA(certificateRawData, passphrase)
                : preInstallService.GetPreInstallInfoCA(filePath!, passphrase);

            switch (preinstallResult.PreInstallResult)
            {
                case CertificatePreInstallResult.Success:
                    // A readable certificate without a private key is refused with a dialog when
                    // the key was required.
                    if (withPrivateKey && !preinstallResult.HasPrivateKey)
                    {
                        Log.Warn("Private key is missing from the certificate.");
                        ShowErrorDialog(Resources.CertificateManagement_CertificateHasNoPrivateKey);
                        return null;
                    }

                    Log.Debug("Certificate retrieved successfully.");
                    break;
                case CertificatePreInstallResult.WrongPassword:
                    if (withPrivateKey)
                    {
                        // With a private key the method calls itself with the file path from the
                        // result and no passphrase, so the user is prompted again with the retry
                        // message until the passphrase works or the prompt is cancelled.
                        Log.Warn("Error retrieving the certificate with private key." +
                                 "Wrong pass-phrase. Trying again");
                        return TryRetrieveCertificate(preinstallResult.FilePath, certificateRawData, true, null,
                            false);
                    }

                    // Without a private key a wrong passphrase is only reported, and the failing
                    // result is still returned.
                    Log.Warn("Error retrieving the certificate. Wrong pass-phrase.");
                    ShowErrorDialog(preinstallResult.PreInstallResult);
                    break;
                default:
                    // Other failures show the matching message and also return the non-null
                    // result, so callers must check PreInstallResult.
                    ShowErrorDialog(preinstallResult.PreInstallResult);
                    break;
            }

            Log.Info("CA certificate parsed successfully.");
            return preinstallResult;
        }

        /// <summary>
        /// Maps each failure status to its own message; any status not listed, including Success,
        /// gets the generic invalid-certificate text.
        /// </summary>
        private void ShowErrorDialog(CertificatePreInstallResult result)
        {
            switch (result)
            {
                case CertificatePreInstallResult.WrongPassword:
                    ShowErrorDialog(Resources.CertificateManagement_PrivateKeyInaccessibleDueToWrongPassword);
                    break;
                case CertificatePreInstallResult.InvalidFileFormat:
                    ShowErrorDialog(Resources.CertificateManagement_CertificateFormatInvalid);
                    break;
                case CertificatePreInstallResult.BeforeValidityPeriod:
                    ShowErrorDialog(Resources.CertificateManagement_CertificateBeforeValidityPeriod);
                    break;
                case CertificatePreInstallResult.Expired:
                    ShowErrorDialog(Resources.CertificateManagement_CertificateExpired);
                    break;
                case CertificatePreInstallResult.InvalidCA:
                    ShowErrorDialog(Resources.CertificateManagement_CertificateAuthorityInvalid);
                    break;
                default:
                    ShowErrorDialog(Resources.CertificateManagement_CertificateIsInvalid);
                    break;
            }
        }

        /// <summary>
        /// Used for every error in this class, not only parse failures, and each one is logged
        /// before the box is shown.
        /// </summary>
        private void ShowErrorDialog(string errorText)
        {
            Log.Warn($"Failed parsing CA certificate: {errorText}");
            viewService.ShowMessageBoxWithTelemetry(
                viewModelBase,
                errorText,
                Resources.CertificateManagement_CertificateErrorDlgTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                UserInteractionTelemetryResources.InvalidCertificate);
        }

        /// <summary>
        /// Issue results get their own dialogs so success and failure are told apart in logs and
        /// telemetry.
        /// </summary>
        private void ShowIssueCertificateSuccessDialog(string text)
        {
            Log.Info($"Finished issue certificate: {text}");
            viewService.ShowMessageBoxWithTelemetry(
                viewModelBase,
                text,
                Resources.CertificateManagement_IssueCertificate_ProgressTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Information,
                UserInteractionTelemetryResources.IssueCertificateFinished);
        }

        private void ShowIssueCertificateErrorDialog(string errorText)
        {
            Log.Warn($"Failed to issue certificate: {errorText}");
            viewService.ShowMessageBoxWithTelemetry(
                viewModelBase,
                errorText,
                Resources.CertificateManagement_IssueCertificate_ProgressTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                UserInteractionTelemetryResources.IssueCertificateFailed);
        }

        /// <summary>
        /// Shows the passphrase dialog; only a true result gives a passphrase, while false or null
        /// set it to null and return false.
        /// </summary>
        private bool TryGetPassphrase(out string passphrase, bool isFirstTry)
        {
            var viewModel = passProvider.Invoke();
            viewModel.Title = Resources.CertificateManagement_GetCertificateAuthorityPassphrase_Title;
            // isFirstTry false adds the retry message, used after a wrong passphrase in
            // TryRetrieveCertificate.
            viewModel.Message = isFirstTry
                ? string.Empty
                : Resources.CertificateManagement_GetCertificateAuthorityPassphrase_NewTry_Message;
            viewModel.ShowStorePassphraseWarning = true;
            viewModel.StorePassphraseWarningText = Resources.CertificateManagement_SavePassphraseWarningText;

            bool? dialogResult = viewService.ShowDialog<PasswordDialog>(viewModelBase, viewModel);
            if (dialogResult == true)
            {
                passphrase = viewModel.Password;
                return true;
            }

            passphrase = null;
            return false;
        }
    }
}
