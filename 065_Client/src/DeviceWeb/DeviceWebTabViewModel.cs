namespace Client.DeviceWeb
{
    using System;
    using System.Threading.Tasks;

    using global::Client.Common;
    using global::Client.Common.AuditLogging;
    using global::Client.Common.Telemetering;
    using global::Client.Common.UI.Controls.Web;
    using global::Client.Common.UI.Controls.Web.LocalStorage;
    using global::Client.Common.WebProxy;
    using global::Client.Tabs;
    using global::Client.Tabs.Settings;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.LogHandling.Dtos;
    using WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.DeviceHandling.Reload;
    using CA.Core.WebProxy.ProxyEndpointListener;

    /// <summary>
    /// A tab that shows a device's own web page through a local proxy endpoint, opened either by
    /// device id or by discovery id. Closing it closes the endpoint, writes an audit entry and asks
    /// the server to reload the device.
    /// </summary>
    public class DeviceWebTabViewModel : TabViewModelBase, IProxyAuthenticationTarget
    {
        private readonly IWebBrowserEndpointService webBrowserEndpointService;
        private readonly IReloadFacade reloadFacade;
        private readonly IAuditLogService auditLogService;
        private readonly IDeviceWebRequestEditor requestEditor;
        private readonly IDeviceDiscoveryFacade deviceDiscoveryFacade;
        private Guid endpointId;
        /// <summary>
        /// Cleared after the first frame load, so the cookie is attempted only once per tab.
        /// </summary>
        private bool tryApplyWorkaroundCookie = true;

        public DeviceWebTabViewModel(
            IWebBrowserEndpointService webBrowserEndpointService,
            IReloadFacade reloadFacade,
            IAuditLogService auditLogService,
            IDeviceWebRequestEditor requestEditor,
            IDeviceDiscoveryFacade deviceDiscoveryFacade,
            Func<IRequestEditor, BrowserSetup, IWebBrowserViewModel> browserViewModelProvider)
        {
            this.webBrowserEndpointService = webBrowserEndpointService;
            this.reloadFacade = reloadFacade;
            this.auditLogService = auditLogService;
            this.requestEditor = requestEditor;
            this.deviceDiscoveryFacade = deviceDiscoveryFacade;

            var browserSetup = BrowserSetup.ForDeviceWebPage(new LocalStorageSettings()
            {
                IsSetThemeEnabled = true,
                IsSetLanguageEnabled = true,
            });

            WebBrowserViewModel = browserViewModelProvider.Invoke(requestEditor, browserSetup);
            // Navigations that reach the proxy host with the wrong scheme or port are caught
            // before browsing and redirected.
            WebBrowserViewModel.OnBeforeBrowseCallback = RedirectNavigationThatBypassedProxy;
        }

        public IWebBrowserViewModel WebBrowserViewModel { get; }

        /// <summary>
        /// Gets the server id.
        /// </summary>
        public ServerId ServerId { get; private set; }

        /// <summary>
        /// Gets the Device id.
        /// </summary>
        public int? DeviceId { get; private set; }

        /// <summary>
        /// Gets the discovery id used for communicating with devices that are not yet added as video sources to the server.
        /// </summary>
        public string DiscoveryId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether proxied authentication should be attempted once before showing this tab's own error text.
        /// </summary>
        public bool RequiresProxyCredentialAuthentication => DiscoveryId != null && !DeviceId.HasValue;

        /// <inheritdoc />
        public override string HelpTopic => "device-configuration";

        /// <inheritdoc />
        public override TabIdentifier Identifier => TabIdentifier.DeviceWebPage;

        /// <inheritdoc />
        public override string TelemetryName => UserInteractionTelemetryResources.DeviceWebPage;

        /// <inheritdoc />
        public override string AutomationId => "device_web";

        /// <summary>
        /// Looked up again on each access from endpointId. Callers guard the result with ?. because
        /// it may be null.
        /// </summary>
        private IProxyEndpoint Endpoint => webBrowserEndpointService.GetEndpoint(endpointId);

        /// <summary>
        /// Setup the browser to connect to the device web browser endpoint.
        /// </summary>
        /// <param name="serverId"> The server id.</param>
        /// <param name="deviceId">The Device id.</param>
        /// <param name="isConnectedToNonVapixDevice">A value determening whether or not we are connected to a non vapix device which in turn might require custom cookies etc</param>
        public bool SetupWebBrowserEndpoint(ServerId serverId, int? deviceId, bool isConnectedToNonVapixDevice)
        {
            // The flag goes into the local storage settings before the endpoint opens and the
            // address is set.
            if (isConnectedToNonVapixDevice)
            {
                TrySetIsConnectedToNonVapixDevice();
            }

            ServerId = serverId;
            // DiscoveryId stays null on this path, so RequiresProxyCredentialAuthentication is
            // false. The DeviceId set here is what lets ReloadDeviceAsync act.
            DeviceId = deviceId;
            Log.Info($"Opening device web tab(Id:{deviceId})");

            var config = new WebBrowserEndpointConfig
            {
                ServerId = serverId,
                DeviceId = deviceId,
            };

            endpointId = webBrowserEndpointService.OpenEndpoint(config);

            // Returns false when the service handed back Guid.Empty, leaving the browser without
            // an address.
            return SetBrowserAddress();
        }

        /// <summary>
        /// Setup the browser to connect to the device web browser endpoint using discovery id.
        /// </summary>
        /// <param name="serverId"> The server id.</param>
        /// <param name="discoveryId">The discovery id.</param>
        /// <param name="isConnectedToNonVapixDevice">A value determening whether or not we are connected to a non vapix device which in turn might require custom cookies etc</param>
        public bool SetupWebBrowserEndpoint(ServerId serverId, string discoveryId, bool isConnectedToNonVapixDevice)
        {
            if (isConnectedToNonVapixDevice)
            {
                TrySetIsConnectedToNonVapixDevice();
            }

            ServerId = serverId;
            // DeviceId stays null on this path, so RequiresProxyCredentialAuthentication is true
            // and ReloadDeviceAsync does nothing for this tab.
            DiscoveryId = discoveryId;
            Log.Info($"Opening device web tab(Discovery id:{discoveryId})");

            var config = new WebBrowserEndpointConfig
            {
                ServerId = serverId,
                DiscoveryId = discoveryId,
            };

            endpointId = webBrowserEndpointService.OpenEndpoint(config);

            return SetBrowserAddress();
        }

        /// <inheritdoc />
        public override void OnTabAdded()
        {
            base.OnTabAdded();

            // An empty tab name skips the audit entry and only logs locally.
            AuditLog(true);

            // Detached again in OnTabRemoving.
            WebBrowserViewModel.FrameLoadStart += this.OnFrameLoadStart;
        }

        /// <inheritdoc />
        public override bool OnTabRemoving(bool isForced = false)
        {
            // Detached first, so no workaround cookie is set while the tab is closing.
            WebBrowserViewModel.FrameLoadStart -= this.OnFrameLoadStart;

            Log.Info($"Closing device web tab.");

            // The base result is ignored. This tab never vetoes removal and always returns true.
            base.OnTabRemoving(isForced);

            // Browser endpoint should be closed regardless of audit log result
            webBrowserEndpointService.CloseEndpointAsync(Endpoint).CrashOnFaulted();

            AuditLog(false);

            // Both the endpoint close and this reload are fire-and-forget. Faults are handed to
            // CrashOnFaulted rather than awaited. ReloadDeviceAsync itself swallows non-fatal
            // errors.
            ReloadDeviceAsync().CrashOnFaulted();

            return true;
        }

        /// <summary>
        /// Called on close and by DeviceReloadService. Tabs opened by discovery id have no DeviceId
        /// and are skipped. Non-fatal failures are only logged.
        /// </summary>
        public async Task ReloadDeviceAsync()
        {
            if (!this.DeviceId.HasValue)
            {
                return;
            }

            Log.Debug($"Triggered reload of device(Id: {this.DeviceId}).");
            try
            {
                await this.reloadFacade.ReloadAsync(new[] { new IdDto(this.ServerId, this.DeviceId.Value) }, default);
            }
            catch (Exception x) when (x.IsNotFatal())
            {
                Log.Warn($"Failed to reload device(Id: {this.DeviceId}).");
            }
        }

        /// <summary>
        /// Verify and store credentials that were obtained through server-side proxy authentication prompt.
        /// </summary>
        /// <remarks>
        /// If the credentials cannot be fully verified yet (e.g. HTTPS trust or third-party certificate verification is required),
        /// the credentials are cached for later use in a follow-up request.
        /// </remarks>
        /// <param name="userName">The user name</param>
        /// <param name="password">The password</param>
        public async Task<bool> StoreProxyCredentialsAsync(string userName, string password)
        {
            // Only tabs opened by discovery id accept proxy credentials.
            if (this.DiscoveryId == null)
            {
                return false;
            }

            Log.Info("Verifying and storing credentials for proxied device web page (Discovery id:{0}).", this.DiscoveryId);
            try
            {
                // This call stores nothing itself. Only the fallback call below caches.
                var verificationResult = await this.deviceDiscoveryFacade.VerifyCredentialsAsync(
                    this.ServerId,
                    this.DiscoveryId,
                    new DeviceCredentialsDto(userName, password),
                    isUpdatingAllDevices: false,
                    hasUnencryptedAuthentication: false,
                    ct: default);

                // Every check must pass. A null result or any credential, communication, trust or
                // setup problem falls through to caching.
                if (verificationResult != null
                    && verificationResult.CredentialStatus == CredentialStatus.Valid
                    && !verificationResult.HasInvalidCredentials
                    && !verificationResult.IsCommunicationError
                    && !verificationResult.HasTrustErrors
                    && !verificationResult.IsUserSetupRequired)
                {
                    return true;
                }

                // The caching result becomes the return value, so credentials that could not be
                // verified still report success once cached.
                return await this.deviceDiscoveryFacade.CacheWebProxyCredentialsAsync(
                    this.ServerId,
                    this.DiscoveryId,
                    new DeviceCredentialsDto(userName, password));
            }
            catch (Exception x) when (x.IsNotFatal())
            {
                // A non-fatal error from either call gives false.
                Log.Warn($"Failed to verify credentials for proxied device web page (Discovery id:{this.DiscoveryId}). {x}");
                return false;
            }
        }

        /// <summary>
        /// Indicate that authentication has started.
        /// </summary>
        public void NotifyAuthenticationStarted()
        {
            WebBrowserViewModel.BeginProxyAuthentication();
        }

        /// <summary>
        /// Indicate that authentication has failed.
        /// </summary>
        public void NotifyAuthenticationFailed()
        {
            WebBrowserViewModel.ShowAuthenticationError();
        }

        /// <summary>
        /// Sets the current address to that of the endpoint.
        /// </summary>
        public void ReloadWebPage()
        {
            // The endpoint may be closed or may never have opened. The tab then shows the
            // authentication error instead of loading an empty address.
            var address = this.Endpoint?.Address;
            if (string.IsNullOrEmpty(address))
            {
                Log.Warn("Cannot reload proxied device web page: the proxy endpoint is no longer available (Discovery id:{0}).", this.DiscoveryId);
                WebBrowserViewModel.ShowAuthenticationError();
                return;
            }

            WebBrowserViewModel.ReloadAfterProxyAuthentication(address);
        }

        private void AuditLog(bool wasTabOpened)
        {
            if (string.IsNullOrEmpty(this.Name))
            {
                Log.Info($"Skipping audit log with empty device name: {(wasTabOpened ? DetailedLogType.E400_DeviceWebTab_Opened : DetailedLogType.E401_DeviceWebTab_Closed)}");
                return;
            }

            this.auditLogService.PostAuditLog(
                this.ServerId,
                new DeviceWebTabAddAuditLogDto
                {
                    TabName = this.Name,
                    WasTabOpened = wasTabOpened,
                });
        }

        private bool SetBrowserAddress()
        {
            // Guid.Empty means no endpoint was opened, so neither the editor nor the browser is
            // touched.
            if (endpointId == Guid.Empty)
            {
                // No address set if our endpoint id is invalid
                return false;
            }

            // A missing or unparsable address clears EndpointUri. The request editor then passes
            // every request through unchanged.
            requestEditor.EndpointUri = Uri.TryCreate(Endpoint?.Address, UriKind.RelativeOrAbsolute, out var endpointUri) ? endpointUri : null;
            // With no endpoint, the key falls back to Guid.Empty.
            requestEditor.AuthorizationKey = Endpoint?.AuthorizationKey ?? default;
            // The editor is configured before the address is set, so the first request already
            // gets the proxy headers.
            WebBrowserViewModel.Address = Endpoint?.Address;
            return true;
        }

        private bool RedirectNavigationThatBypassedProxy(string url)
        {
            // Returns true only after starting a forced navigation to the corrected address.
            // Unparsable or already-correct URLs are left alone.
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !requestEditor.TryGetCorrectedEndpointUri(uri, out var correctedUri))
            {
                return false;
            }

            Log.Info($"Redirecting device web navigation that bypassed the proxy endpoint: {url} ==> {correctedUri}");
            WebBrowserViewModel.ForceNavigate(correctedUri.AbsoluteUri);
            return true;
        }

        private void TrySetIsConnectedToNonVapixDevice()
        {
            // Does nothing when the browser has no local storage settings.
            if (WebBrowserViewModel?.BrowserSetup?.LocalStorageSettings is not null)
            {
                WebBrowserViewModel.BrowserSetup.LocalStorageSettings.IsConnectedToNonVapixDevice = true;
            }
        }

        private void OnFrameLoadStart(object sender, EventArgs e)
        {
            ApplyWorkaround();
        }

        private void ApplyWorkaround()
        {
            // ACS-19486. Work-around to get around issues in FW 11 where device web page would not load css files
            // since no authentication was provided. This was working previously and if that behavior is fixed 
            // this work-around is no longer needed.
            // The work-around is to only apply it once.

            if (!tryApplyWorkaroundCookie)
            {
                return;
            }

            var cookie = new Cookie("_telvonex", "g68MI7PkpY", null, "/", null, "Strict");

            // The result is only logged. The flag below is cleared either way, so a failed attempt
            // is not retried.
            var operationResult = WebBrowserViewModel.TrySetCookie(cookie) ? "Applied FW 11.2 workaround cookie (ACS-19486)" : "Failed to apply workaround cookie (ACS-19486)";
            Log.Debug(operationResult);

            tryApplyWorkaroundCookie = false;
        }
    }
}
