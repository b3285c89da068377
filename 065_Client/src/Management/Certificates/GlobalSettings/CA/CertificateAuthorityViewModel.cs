/*
 * Backs the certificate authority settings page for the selected server. It loads the CA display
 * name, validity status, valid-days setting and certificate details through the facade, and lets
 * the user import, generate, view, export or issue certificates. Loaded data goes from
 * UpdateValuesInternalAsync into UpdateProperties, which also records the server-confirmed
 * valid-days value and raises CACertificateAvailabilityChanged. Editing ValidDays runs Apply,
 * which waits a second under applyCts, sends the value and rolls the field back on failure. The
 * asynchronous paths capture ServerId first and drop or limit their result when another server has
 * been selected meanwhile, so late results are not written into another server's view.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.ApplicationSettings;
using CA.Core.Telemetering;
using Client.Common.UI.ValidationRules;
using Client.Management.Certificates.Inventory;
using Client.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Client.Common.Telemetering;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.Services.Certificates;

namespace Client.Management.Certificates.GlobalSettings.CA
{
    internal class CertificateAuthorityViewModel : CertificateViewModelBase
    {
        /// <summary>
        /// Selects which caption, warning text and telemetry event ShowWarningDialog uses.
        /// </summary>
        private enum CertificateReplacementAction
        {
            Import,
            Generate
        }

        private readonly ICertificateAuthorityFacade certificateAuthorityFacade;
        private readonly ICertificateViewHelper certificateViewHelper;
        /// <summary>
        /// Factory that builds the details dialog view model from the cached CA details; only
        /// ViewCaCertificate calls it.
        /// </summary>
        private readonly Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> provider;
        private readonly IDispatcherService dispatcherService;
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly ITelemetryConfigurationService telemetryConfigurationService;

        /// <summary>
        /// Last valid-days value known to be stored on the server. ApplyAsync rolls ValidDays back
        /// to it when sending fails, and UpdateProperties or a successful apply resets it.
        /// </summary>
        private int validDaysOriginal = 0;
        /// <summary>
        /// Token source for the pending valid-days apply; it is renewed on each Apply and disposed
        /// when the view unloads.
        /// </summary>
        private CancellationTokenSource applyCts;

        public CertificateAuthorityViewModel(
            ICertificateAuthorityFacade certificateAuthorityFacade,
            IViewService viewService,
            ICertificateViewHelper certificateViewHelper,
            IProductInformation productInformation,
            Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> provider,
            IDispatcherService dispatcherService,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            ITelemetryConfigurationService telemetryConfigurationService)
            : base(viewService)
        {
            this.certificateAuthorityFacade = certificateAuthorityFacade;
            this.certificateViewHelper = certificateViewHelper;
            this.provider = provider;
            this.dispatcherService = dispatcherService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.telemetryConfigurationService = telemetryConfigurationService;
            ProductName = productInformation.ProductUIName;

            ApplyCommand = new RelayCommand(Apply);
            ImportCertificateCommand = new RelayCommandAsync(ImportCertificateAsync);
            GenerateCertificateCommand = new RelayCommandAsync(GenerateCertificateAsync);
            IssueCertificateCommand = new RelayCommandAsync(IssueCertificateAsync);
            ViewCertificateCommand = new RelayCommand(ViewCaCertificate);
            SaveCertificateCommand = new RelayCommandAsync(SaveCaCertificateAsync);

            ConfigureValidators();
        }

        /// <summary>
        /// Raised by UpdateProperties after each settings load, carrying whether a CA certificate
        /// display name is present.
        /// </summary>
        public event Action<bool> CACertificateAvailabilityChanged;

        public override string Title => Resources.CertificateManagement_CertificateAuthorityView_Title;

        public string ProductName { get; }

        public ICommand ApplyCommand { get; }

        public ICommand ImportCertificateCommand { get; }

        public ICommand GenerateCertificateCommand { get; }

        public ICommand ViewCertificateCommand { get; }

        public ICommand SaveCertificateCommand { get; }

        public ICommand IssueCertificateCommand { get; }

        public string SelectedCertDisplayName
        {
            get => Get<string>();
            private set => Set(value);
        }

        public int ValidDays
        {
            get => Get<int>();
            set => Set(value);
        }

        /// <summary>
        /// A certificate counts as selected when the server reports a non-empty display name.
        /// </summary>
        public bool HasSelectedCertificate => !string.IsNullOrEmpty(SelectedCertDisplayName);

        public bool HasSelectedAndValidCertificate => HasSelectedCertificate && !IsCertificateInvalid;

        /// <summary>
        /// Valid-days editing is disabled while no CA certificate is selected.
        /// </summary>
        public bool IsNumberOfDaysValidDisabled => !HasSelectedCertificate;

        /// <summary>
        /// Details of the CA certificate from the last settings load. It is null when the server
        /// sent none, and in that case viewing does nothing.
        /// </summary>
        private IReadOnlyList<CertificateDetailsViewModel> CADetails { get; set; }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Releases the apply token source together with the page.
            DisposeCancellationTokenSource(ref applyCts);
        }

        /// <inheritdoc/>
        public object[] GetFilterableObjects()
        {
            // Only the page title takes part in filtering.
            return [Title];
        }

        /* Internal methods */

        public async Task UpdateValidityPeriodStatusAsync(ServerId serverId, CancellationToken ct)
        {
            var dto = await certificateAuthorityFacade.GetSettingsAsync(serverId);
            // Refreshes only the validity status. The result is dropped if the load was cancelled
            // or another server was selected while awaiting.
            if (ct.IsCancellationRequested || ServerId != serverId)
            {
                return;
            }

            CertificateValidityPeriodStatus = dto.ValidityPeriodStatus;
        }

        protected override async Task UpdateValuesInternalAsync(ServerId serverId, CancellationToken ct)
        {
            var dto = await certificateAuthorityFacade.GetSettingsAsync(serverId);
            // The same guard keeps a slow response for a previously selected server from
            // overwriting the current server's values.
            if (ct.IsCancellationRequested || ServerId != serverId)
            {
                return;
            }

            UpdateProperties(dto);
        }

        private async Task<bool> ApplyValidDaysAsync(ServerId serverId, CancellationToken ct)
        {
            // The DTO is built before the delay, so the value sent is the one present when Apply
            // ran, even if ValidDays changes during the wait.
            var dto = new ValidDaysSetDto(serverId: serverId, validDays: ValidDays);
            // The one-second wait runs under ct, so cancelling applyCts within it ends the apply
            // with an OperationCanceledException before anything is sent.
            await Task.Delay(1000, ct);
            ct.ThrowIfCancellationRequested();

            // Only a returned status of Ok counts as success; any other status makes ApplyAsync
            // show the failure box and roll back.
            return (await certificateAuthorityFacade.SetValidDaysAsync(dto, ct)).Status == ValidDaysSetStatus.Ok;
        }

        private void Apply()
        {
            RenewCancellationTokenSource(ref applyCts);
            // ApplyAsync catches cancellation and non-fatal exceptions itself, so only fatal ones
            // reach the CrashOnFaulted continuation.
            ApplyAsync(applyCts.Token).CrashOnFaulted();
        }

        private async Task ApplyAsync(CancellationToken ct)
        {
            // Captured so that the rollback and the baseline update below only touch ValidDays
            // while the same server is still selected.
            var serverId = ServerId;
            try
            {
                if (!await ApplyValidDaysAsync(serverId, ct))
                {
                    ShowFailureMessageBox();
                    if (ServerId == serverId)
                    {
                        // Restores the confirmed value. For example, if 30 was confirmed and 45
                        // was rejected, the field goes back to 30.
                        Set(validDaysOriginal, nameof(ValidDays));
                    }

                    return;
                }

                // The baseline moves only while the page is still loaded and showing the same
                // server; otherwise the next load sets it.
                if (IsLoaded && ServerId == serverId)
                {
                    validDaysOriginal = ValidDays;
                }
            }
            catch (OperationCanceledException)
            {
                // Intentionally left blank
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Non-fatal errors, such as a failed server call, are logged and then handled like
                // a rejected value.
                Log.Warn(ex);
                ShowFailureMessageBox();
                if (ServerId == serverId)
                {
                    Set(validDaysOriginal, nameof(ValidDays));
                }
            }
        }

        private void UpdateProperties(CASettingsGetDto caSettings)
        {
            SelectedCertDisplayName = caSettings.CACertificateDisplayName;
            CertificateValidityPeriodStatus = caSettings.ValidityPeriodStatus;
            ValidDays = caSettings.ValidDays;
            // Recorded after ValidDays is set, so the rollback baseline matches what the server
            // returned.
            validDaysOriginal = ValidDays;
            // CADetails becomes null when the server returns no details.
            CADetails = caSettings.Details?.Convert(d => new CertificateDetailsViewModel(d));
            // Raised last, once all properties reflect the loaded settings.
            CACertificateAvailabilityChanged?.Invoke(HasSelectedCertificate);
        }

        private async Task ImportCertificateAsync()
        {
            // Captured before the dialog and the import, so the refresh targets the server the
            // import went to even if the selection changes meanwhile.
            var serverId = ServerId;

            Log.Info("Importing certificate authority");

            // Any answer other than OK, including closing the box, aborts before the server is
            // touched.
            var result = ShowWarningDialog(CertificateReplacementAction.Import);
            if (result != MessageBoxResult.OK)
            {
                Log.Debug("Aborted import after warning.");
                return;
            }

            var importResult = await certificateViewHelper.TryImportAsync(serverId);
            Log.Debug($"Imported with result {importResult}");

            switch (importResult)
            {
                // A failed import and a failed file selection share the invalid-certificate error
                // dialog.
                case TryImportResult.ImportFailed:
                case TryImportResult.SelectionFailed:
                    certificateViewHelper.ShowImportedCertificateInvalidErrorDialog();
                    return;
                case TryImportResult.ChainValidationFailed:
                    certificateViewHelper.ShowImportedCertificateChainInvalidErrorDialog();
                    return;
                case TryImportResult.Ok:
                    // Only a successful import is tracked and triggers a reload of that server's
                    // CA settings.
                    TrackImportedCA();
                    SendUpdateValuesEvent(serverId);
                    break;
                // Cancellation and pre-install failures end here without a dialog.
                case TryImportResult.Cancelled:
                case TryImportResult.PreInstallFailed:
                    return;
                default:
                    // A TryImportResult value not handled above fails loudly instead of being
                    // ignored.
                    throw Asserter.FailException($"Unmatched enum value {importResult}");
            }
        }

        private async Task GenerateCertificateAsync()
        {
            var serverId = ServerId;

            Log.Info("Generating certificate authority");

            var result = ShowWarningDialog(CertificateReplacementAction.Generate);
            if (result != MessageBoxResult.OK)
            {
                Log.Debug("Aborted generate after warning.");
                return;
            }

            var generateResult = await certificateViewHelper.TryGenerateAsync(serverId);
            Log.Debug($"Generated with result: {generateResult}");

            // A false result shows nothing here; only success reloads the settings.
            if (generateResult)
            {
                SendUpdateValuesEvent(serverId);
            }
        }

        private async Task IssueCertificateAsync()
        {
            Log.Info("Start issue certificate.");
            // Uses the current server and ValidDays value; the outcome is only logged.
            var result = await certificateViewHelper.TryIssueCertificateAsync(ServerId, ValidDays);
            Log.Info($"Finished issue certificate with result: {result}");
        }

        private MessageBoxResult ShowWarningDialog(CertificateReplacementAction replacementAction)
        {
            // Anything other than Generate, that is Import, gets the import caption, text and
            // telemetry event.
            var caption = replacementAction == CertificateReplacementAction.Generate
                ? Resources.CertificateAuthorityViewModel_GenerateCertificateAuthCaption
                : Resources.CertificateAuthorityViewModel_ImportCertificateAuthCaption;
            var message = replacementAction == CertificateReplacementAction.Generate
                ? Resources.CertificateAuthorityViewModel_GenerateCertificateAuthReplaceWarning_Pro
                : Resources.CertificateAuthorityViewModel_ImportCertificateAuthReplaceWarning_Pro;

            var eventName = replacementAction == CertificateReplacementAction.Generate
                ? UserInteractionTelemetryResources.GeneratingCertificateAuthority
                : UserInteractionTelemetryResources.ImportingCertificateAuthority;

            return ViewService.ShowMessageBoxWithTelemetry(this, message, caption, MessageBoxButton.OKCancel, MessageBoxImage.Information, eventName);
        }

        private async Task SaveCaCertificateAsync()
        {
            var result = MessageBoxResult.Yes;
            // The prompt runs on the UI thread and is owned by the main window rather than by this
            // view model.
            await dispatcherService.DispatchOnUIThreadAsync(
                () =>
                {
                    result = ViewService.ShowMessageBoxWithTelemetry(
                        System.Windows.Application.Current.MainWindow,
                        Resources.CertificateManagement_ExportIncludePrivateKey,
                        Resources.CertificateManagement_MessageBoxTitle_Export_CA,
                        MessageBoxButton.YesNoCancel,
                        MessageBoxImage.Information,
                        UserInteractionTelemetryResources.ExportPrivateCaKey);
                });

            if (result == MessageBoxResult.Cancel)
            {
                return;
            }

            // Yes exports with the private key. No, or any other non-Cancel answer, exports only
            // the public certificate.
            var withPrivateKey = result == MessageBoxResult.Yes;
            var caCertificateExport = await certificateManagementRemoteService.GetCertificateExportAsync(this, ServerId, withPrivateKey);
            // A null export ends the command without a message.
            if (caCertificateExport == null)
            {
                return;
            }

            var certificateBytes = withPrivateKey
                ? caCertificateExport.PrivateCertificate
                : caCertificateExport.PublicCertificate;

            // The private passphrase is passed even for a public-only export.
            certificateViewHelper.SaveCaCertificateToFile(
                certificateBytes,
                withPrivateKey,
                ServerId,
                caCertificateExport.PrivatePassphrase);
        }

        private void ViewCaCertificate()
        {
            // Opens the details dialog only when details were loaded and the list is not empty.
            if (CADetails?.Any() == true)
            {
                var dialogModel = provider(CADetails);
                ViewService.ShowDialog<CertificateDetailsDialog>(this, dialogModel);
            }
        }

        private void ConfigureValidators()
        {
            // The rule is attached to SelectedCertDisplayName and reports the SelectCA message. It
            // fails while the validity status is Expired or AboutToExpire.
            RegisterValidators(
                () => SelectedCertDisplayName,
                new TrueOnBoolFuncValidationRule(Resources.CertificateManagement_SelectCA)
                {
                    BoolFunc = IsValidationValid<CertificateValidityPeriodStatusDto>(
                        CertificateValidityPeriodStatusDto.Expired,
                        CertificateValidityPeriodStatusDto.AboutToExpire)
                });
        }

        /// <summary>
        /// The validation holds while the current validity period status is none of the given ones.
        /// </summary>
        private Func<bool> IsValidationValid<T>(params T[] invalidStatuses)
        {
            // The statuses are boxed and compared by Equals with the current status. For example,
            // AboutToExpire matches the second entry, so the function returns false and the rule
            // fails.
            return () => !invalidStatuses.Cast<object>().Contains(CertificateValidityPeriodStatus);
        }

        private void TrackImportedCA()
        {
            // No event is sent unless the user allows sharing anonymous data.
            if (!telemetryConfigurationService.CanShareAnonymousData)
            {
                return;
            }

            Telemetry.Event(
                TelemetryCategory.Action,
                "CertificateAuthorityImport");
        }
    }
}
