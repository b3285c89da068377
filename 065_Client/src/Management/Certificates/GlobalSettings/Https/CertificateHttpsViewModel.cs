/*
 * Exposes a server's two HTTPS certificate validation switches for data binding. A load reads the
 * HTTPS settings through the telemetry helper and then the CA settings, and drops the results if
 * cancelled or if another server was selected meanwhile. Each toggle renews applyCts, waits one
 * second and sends both switches. A successful apply records the current switch values as the
 * baseline. A non-fatal failure shows a message box and sets both switches back to that baseline
 * without starting another apply.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using Client.Common.Certificates;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.Services.Certificates;

namespace Client.Management.Certificates.GlobalSettings.Https
{
    [SuppressMessage(
        "SonarQube",
        "S3881:\"IDisposable\" should be implemented correctly",
        Justification = "Probably a false positive")]
    internal class CertificateHttpsViewModel : CertificateViewModelBase
    {
        private readonly ICertificateFacade certificateFacade;
        private readonly ICertificateAuthorityFacade certificateAuthorityFacade;
        private readonly ICertificateHttpsViewModelParameters certificateHttpsViewModelParameters;
        /// <summary>
        /// Baseline for rollback: set from a load, or rebuilt from the properties after a
        /// successful apply, because the set call returns no settings.
        /// </summary>
        private HttpsSettingsDto httpsSettingsOriginal;
        private CancellationTokenSource applyCts;

        public CertificateHttpsViewModel(
            ICertificateFacade certificateFacade,
            ICertificateAuthorityFacade certificateAuthorityFacade,
            IViewService viewService,
            IProductInformation productInformation,
            ICertificateHttpsViewModelParameters certificateHttpsViewModelParameters)
            : base(viewService)
        {
            ProductName = productInformation.ProductUIName;
            this.certificateFacade = certificateFacade;
            this.certificateAuthorityFacade = certificateAuthorityFacade;
            this.certificateHttpsViewModelParameters = certificateHttpsViewModelParameters;
        }

        public override string Title => Resources.CertificateManagement_CertificateHttpsView_Title;

        public string ProductName { get; }

        public bool IsValidatingCertificate
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
                // Toggling again within the one-second wait cancels the earlier apply, so only the
                // last state is sent.
                Apply();
            }
        }

        public bool IsValidatingCertificateAddress
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
                Apply();
            }
        }

        /// <summary>
        /// Its setter does not apply; the value only reflects whether the CA settings have a CA
        /// certificate display name.
        /// </summary>
        public bool IsCertificateGenerationDisabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Releases the apply token source; a finished apply after unload is also kept from
            // updating the baseline by its IsLoaded check.
            DisposeCancellationTokenSource(ref applyCts);
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { Title };
        }

        /// <summary>
        /// Updates the view model with the values from the device
        /// </summary>
        /// <param name="serverId">The id of the server the profile is on</param>
        protected override async Task UpdateValuesInternalAsync(ServerId serverId, CancellationToken ct)
        {
            // The read is routed through the telemetry helper together with the server id.
            var httpsSettings = await CertificateTelemetryHelper.MakeApiCallAsync(async () => await certificateFacade.GetHttpsSettingsAsync(serverId), serverId);

            if (ct.IsCancellationRequested || ServerId != serverId)
            {
                return;
            }

            // Read after the HTTPS settings, so the cancellation and server check is repeated
            // after this await.
            var caSettings = await certificateAuthorityFacade.GetSettingsAsync(serverId);

            if (ct.IsCancellationRequested || ServerId != serverId)
            {
                return;
            }

            UpdateProperties(httpsSettings, caSettings);
        }

        private void UpdateProperties(HttpsSettingsDto httpsSettingsDto, CASettingsGetDto caSettings)
        {
            // Only update the properties directly in order to ensure that we don't trigger re-applying behavior in the setters
            Set(httpsSettingsDto.IsValidatingCertificate, nameof(IsValidatingCertificate));
            Set(httpsSettingsDto.IsValidatingCertificateAddress, nameof(IsValidatingCertificateAddress));
            httpsSettingsOriginal = httpsSettingsDto;
            // True when the CA settings are null or their display name is null or empty.
            IsCertificateGenerationDisabled = string.IsNullOrEmpty(caSettings?.CACertificateDisplayName);
        }

        private async Task ApplySettingsAsync(ServerId serverId, CancellationToken ct)
        {
            // Built from the property values before the wait, so a server switch during it cannot
            // send the next server's values; a newer toggle renews the token and sends both again.
            var certificate = new HttpsSettingsDto(IsValidatingCertificate, IsValidatingCertificateAddress);
            // One-second debounce; a newer toggle cancels this delay through the renewed token.
            await Task.Delay(1000, ct);
            ct.ThrowIfCancellationRequested();

            await certificateFacade.SetHttpsSettingsAsync(serverId, certificate, ct);
        }

        private async Task ApplyAsync(CancellationToken ct)
        {
            var serverId = ServerId;

            try
            {
                await ApplySettingsAsync(serverId, ct);

                // Unlike a load, this check does not test the token; it only requires the view to
                // be loaded and the server to be unchanged.
                if (IsLoaded && ServerId == serverId)
                {
                    httpsSettingsOriginal = new HttpsSettingsDto(IsValidatingCertificate, IsValidatingCertificateAddress);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                ShowFailureMessageBox();

                // Example: the baseline is (true, false), and the user turns the first switch off;
                // if the apply fails, both switches are set back to (true, false).
                if (ServerId == serverId)
                {
                    // Only update the properties directly in order to ensure that we don't trigger re-applying behavior in the setters
                    Set(httpsSettingsOriginal.IsValidatingCertificate, nameof(IsValidatingCertificate));
                    Set(httpsSettingsOriginal.IsValidatingCertificateAddress, nameof(IsValidatingCertificateAddress));
                }
            }
        }

        private void Apply()
        {
            RenewCancellationTokenSource(ref applyCts);
            // Not awaited; ApplyAsync handles cancellation and non-fatal errors itself.
            ApplyAsync(applyCts.Token).CrashOnFaulted();
        }
    }
}
