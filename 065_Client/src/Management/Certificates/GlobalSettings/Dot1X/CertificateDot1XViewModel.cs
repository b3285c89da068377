/*
 * Exposes a server's 802.1x certificate settings for data binding. It loads them through the base
 * class's retry path, reading the certificate facade and then the CA facade. Every user change to
 * a bound value or the CA certificate goes through Apply. Apply renews applyCts, so any earlier
 * pending apply is cancelled, then waits one second and sends all current values together. The
 * server's reply is written back through UpdateProperties, which sets backing values directly so
 * that no new apply starts. On a non-fatal failure a message box is shown and the last loaded
 * settings are restored, and results that arrive after cancellation or a server switch are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using Client.Common.UI.ValidationRules;
using Client.Management.Certificates.Inventory;
using Client.Management.Certificates.Install;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.Services.Certificates;

namespace Client.Management.Certificates.GlobalSettings.Dot1X
{
    [SuppressMessage(
        "SonarQube",
        "S3881:\"IDisposable\" should be implemented correctly",
        Justification = "Probably a false positive")]
    internal class CertificateDot1XViewModel : CertificateViewModelBase
    {
        /// <summary>
        /// Turns the CA certificate details into the dialog view model; only
        /// ViewSelectedCertificate calls it, passing CADetails.
        /// </summary>
        private readonly Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> provider;
        private readonly ICertificateFacade certificateFacade;
        private readonly ICertificateAuthorityFacade certificateAuthorityFacade;
        private readonly IPreInstallService preInstallService;
        private readonly ICertificateViewHelper certificateViewHelper;
        /// <summary>
        /// Renewed by each Apply and disposed on unload; renewing it cancels an apply that is still
        /// in its one-second wait.
        /// </summary>
        private CancellationTokenSource applyCts;
        /// <summary>
        /// The settings last passed to UpdateProperties, from a load or an apply reply; a failed
        /// apply rolls back to them.
        /// </summary>
        private Dot1XSettingsDto settingsOriginal;

        public CertificateDot1XViewModel(
            ICertificateFacade certificateFacade,
            ICertificateAuthorityFacade certificateAuthorityFacade,
            IViewService viewService,
            IPreInstallService preInstallService,
            ICertificateViewHelper certificateViewHelper,
            IProductInformation productInformation,
            Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> provider)
            : base(viewService)
        {
            this.certificateFacade = certificateFacade;
            this.certificateAuthorityFacade = certificateAuthorityFacade;
            this.preInstallService = preInstallService;
            this.certificateViewHelper = certificateViewHelper;
            this.provider = provider;

            ProductName = productInformation.ProductUIName;
            
            SelectCertificateCommand = new RelayCommand(SelectCertificate);
            // Clearing is offered only while a display name is set; the name comes from
            // TryGetCertificateDisplayName or the selection dialog.
            ClearCertificateCommand = new RelayCommand(ClearSelectedCertificate, () => SelectedCertDisplayName is not null);
            ViewCertificateCommand = new RelayCommand(ViewSelectedCertificate);

            // Registers the rules for CustomEapIdentity and SelectedCertDisplayName that are shown
            // through data binding.
            ConfigureValidators();
        }

        public ICommand SelectCertificateCommand { get; }

        public ICommand ClearCertificateCommand { get; }

        public ICommand ViewCertificateCommand { get; }

        public override string Title => Resources.CertificateManagement_CertificateDot1XView_Title;
        
        public string ProductName { get; }

        public EapolVersion SelectedEapolVersion
        {
            get
            {
                return Get<EapolVersion>();
            }

            set
            {
                Set(value);
                // Apply sends every field, not just this one, so one change resends the whole
                // settings object.
                Apply();
            }
        }

        public EapIdentityTypeDto SelectedEapIdentityType
        {
            get
            {
                return Get<EapIdentityTypeDto>();
            }

            set
            {
                Set(value);
                Apply();
            }
        }

        public string CustomEapIdentity
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
                Apply();
            }
        }

        [SuppressMessage("", "S2326", Justification = "It is used in data bindings and in validation rules")] 
        public string SelectedCertDisplayName
        {
            get
            {
                return Get<string>();
            }

            private set
            {
                Set(value);
            }
        }

        /// <summary>
        /// True when the CA settings have no CA certificate display name, including when the CA
        /// settings are null; set on each load, not applied.
        /// </summary>
        public bool IsCertificateGenerationDisabled
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
            }
        }

        [SuppressMessage("", "S2326", Justification = "It is used in data bindings and in validation rules")] 
        public CommonNameSyntaxDto SelectedCommonNameSyntax
        {
            get
            {
                return Get<CommonNameSyntaxDto>();
            }

            set
            {
                Set(value);
                Apply();
            }
        }

        /// <summary>
        /// Tracks the raw bytes, not the display name, so it can be true while
        /// SelectedCertDisplayName is null if the name lookup failed.
        /// </summary>
        public bool HasSelectedCertificate => SelectedCertBytes is not null;

        private byte[] SelectedCertBytes { get; set; }

        /// <summary>
        /// Null when the loaded settings carry no details, in which case ViewSelectedCertificate
        /// shows nothing.
        /// </summary>
        private List<CertificateDetailsViewModel> CADetails { get; set; }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Releases the apply token source; an apply already past its wait is also kept from
            // writing back by its IsLoaded check.
            DisposeCancellationTokenSource(ref applyCts);
        }

        public object[] GetFilterableObjects()
        {
            // Only the title is offered for filtering.
            return new object[] { Title };
        }

        /// <summary>
        /// Refreshes just the validity status without the retry path; exceptions from the facade
        /// reach the caller.
        /// </summary>
        public async Task UpdateValidityPeriodStatusAsync(ServerId serverId, CancellationToken ct)
        {
            var settings = await certificateFacade.GetDot1XSettingsAsync(serverId);

            // ServerId is set by UpdateValuesAsync, so a mismatch means another server was
            // selected while this read was running.
            if (ct.IsCancellationRequested || ServerId != serverId)
            {
                return;
            }

            CertificateValidityPeriodStatus = settings.ValidityPeriodStatus;
        }

        /// <summary>
        /// Updates the view model with the values from the device
        /// </summary>
        /// <param name="serverId">The id of the server the profile is on</param>
        protected override async Task UpdateValuesInternalAsync(ServerId serverId, CancellationToken ct)
        {
            var settings = await certificateFacade.GetDot1XSettingsAsync(serverId);

            if (ct.IsCancellationRequested || ServerId != serverId)
            {
                return;
            }

            // Read only after the 802.1x settings, so the ServerId check is repeated after each
            // await.
            var caSettings = await certificateAuthorityFacade.GetSettingsAsync(serverId);

            if (ct.IsCancellationRequested || ServerId != serverId)
            {
                return;
            }

            // Updates the 802.1x values only when both reads finished for the server still
            // selected.
            UpdateProperties(settings);
            IsCertificateGenerationDisabled = string.IsNullOrEmpty(caSettings?.CACertificateDisplayName);
        }

        private async Task<Dot1XSettingsDto> ApplySettingsAsync(ServerId serverId, CancellationToken ct)
        {
            // Captures the values before the wait; a change during the wait renews the token, so
            // this apply is cancelled and a newer one resends everything.
            var setting = new Dot1XSettingsDto((int)SelectedEapolVersion, SelectedEapIdentityType, CustomEapIdentity, SelectedCertBytes, SelectedCommonNameSyntax);
            await Task.Delay(1000, ct);
            // Catches a cancellation that arrives just as the delay completes, before anything is
            // sent.
            ct.ThrowIfCancellationRequested();

            // Returns the settings as stored on the server, and ApplyAsync writes them back in
            // place of the local values.
            return await certificateFacade.SetDot1XSettingsAsync(serverId, setting, ct);
        }

        private async Task ApplyAsync(CancellationToken ct)
        {
            // Captured before the awaits so that later comparisons detect a server switch during
            // the apply.
            var serverId = ServerId;

            try
            {
                var updatedSettings = await ApplySettingsAsync(serverId, ct);

                // Writes the reply only if this apply was not superseded, the view is still loaded
                // and the same server is selected.
                if (!ct.IsCancellationRequested && IsLoaded && ServerId == serverId)
                {
                    UpdateProperties(updatedSettings);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                ShowFailureMessageBox();

                // The rollback is skipped after a server switch, since settingsOriginal belongs to
                // the previous server.
                if (ServerId == serverId)
                {
                    UpdateProperties(settingsOriginal);
                }
            }
        }

        private void Apply()
        {
            RenewCancellationTokenSource(ref applyCts);
            // The task is not awaited; ApplyAsync handles cancellation and non-fatal errors
            // itself.
            ApplyAsync(applyCts.Token).CrashOnFaulted();
        }

        private void UpdateProperties(Dot1XSettingsDto settings)
        {
            // Only update the properties directly in order to ensure that we don't trigger re-applying behavior in the setters
            Set((EapolVersion)settings.EapolVersion, nameof(SelectedEapolVersion));
            Set(settings.EapIdentityType, nameof(SelectedEapIdentityType));
            Set(settings.CustomEapIdentity, nameof(CustomEapIdentity));
            Set(settings.CommonNameSyntax, nameof(SelectedCommonNameSyntax));
            // The bytes are stored directly and the display name is derived from them, so a null
            // certificate gives a null name.
            SelectedCertBytes = settings.CACertificate;
            SelectedCertDisplayName = TryGetCertificateDisplayName(SelectedCertBytes);
            // The setter of this property raises change notifications for all properties, which
            // also refreshes the expiry flags and the tooltip.
            CertificateValidityPeriodStatus = settings.ValidityPeriodStatus;
            CADetails = settings.Details?.Select(d => new CertificateDetailsViewModel(d)).ToList();
            // Stored last as the rollback point for a later failed apply.
            settingsOriginal = settings;
        }

        private void SelectCertificate()
        {
            var certificate = certificateViewHelper.SelectCertificate(false);

            // A null result from the dialog, or any pre-install result other than Ok, leaves the
            // selection unchanged.
            if (certificate is { PreInstallResult: CertificatePreInstallResult.Ok })
            {
                SelectedCertBytes = certificate.CertificateRawData;
                SelectedCertDisplayName = certificate.IssuedTo;
                Apply();
            }
        }

        private void ClearSelectedCertificate()
        {
            SelectedCertBytes = null;
            SelectedCertDisplayName = null;
            // NotPresent makes the certificate validator pass and clears the expiry tooltip before
            // the cleared settings are sent.
            CertificateValidityPeriodStatus = CertificateValidityPeriodStatusDto.NotPresent;
            Apply();
        }

        private void ViewSelectedCertificate()
        {
            // Nothing opens when details are null or empty, e.g. right after a certificate is
            // selected, before the apply reply arrives.
            if (CADetails is { Count: > 0 })
            {
                var dialog = provider(CADetails);

                ViewService.ShowDialog<CertificateDetailsDialog>(this, dialog);
            }
        }

        private void ConfigureValidators()
        {
            // The identity must be non-empty only while the identity type is Custom; other types
            // accept any value.
            RegisterValidators(
                () => CustomEapIdentity,
                () => SelectedEapIdentityType == EapIdentityTypeDto.Custom,
                new NotEmptyOrNullStringValidationRule(Resources.CertificateManagement_EnterEAPIdentity));

            // The CA rule fails when the status is BeforeValidityPeriod or AfterValidityPeriod
            // (e.g. AfterValidityPeriod makes BoolFunc false) and passes for NotPresent or
            // AboutToExpire.
            RegisterValidators(
                () => SelectedCertDisplayName,
                new TrueOnBoolFuncValidationRule(Resources.CertificateManagement_SelectCA)
                {
                    BoolFunc = () => CertificateValidityPeriodStatus is not CertificateValidityPeriodStatusDto.BeforeValidityPeriod and not CertificateValidityPeriodStatusDto.AfterValidityPeriod,
                });
        }

        private string TryGetCertificateDisplayName(byte[] certData)
        {
            if (certData is null)
            {
                return null;
            }

            var infoCA = preInstallService.GetPreInstallInfoCA(certData, "");
            // Null when the pre-install info is null.
            return infoCA?.IssuedTo;
        }
    }
}
