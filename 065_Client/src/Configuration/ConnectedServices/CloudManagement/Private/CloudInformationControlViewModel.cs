/*
 * View model for the cloud information panel. It shows site registration status, the
 * automatic-licensing (force-offline) switch, the inventory sync switch and online state for one
 * selected server. UpdateSelectedServer stores the server id, then starts background fetches whose
 * results go through Refresh or Update methods. Those methods drop any reply whose ServerId no
 * longer matches the stored id. Service events are filtered by the same id check. User toggles
 * write an audit entry and then send the new setting in the background. Each kind of request has
 * its own cancellation source, and all three share one lock through LicenseManagementHelper.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.AuditLogging;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.InventorySync;
using Client.Common.LicenseHandlingNew;
using Client.Common.SiteRegistration;
using Client.ComponentDialog;
using Client.Configuration.LicenseNew.Private;
using Client.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using WindowsClientApi;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.SiteRegistration.Dtos;

namespace Client.Configuration.ConnectedServices.CloudManagement.Private
{
    public class CloudInformationControlViewModel : ViewModelBase
    {
        /// <summary>
        /// One of these two addresses is picked in OpenMySystemsAsync by the CloudStaging
        /// development toggle.
        /// </summary>
        private const string MySystemsUrlProd = "https://mysystems.example/";
        private const string MySystemsUrlStage = "https://stage.mysystems.example/";

        private readonly IComponentDialogService componentDialogService;
        private readonly ISiteRegistrationService siteRegistrationService;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly IConnectivityStatusService connectivityStatusService;
        private readonly IInventorySyncSettingsService inventorySyncSettingsService;
        private readonly IAuditLogService auditLogService;

        /// <summary>
        /// One lock object serves all three cancellation sources below.
        /// </summary>
        private readonly object cancellationTokenSourceLock = new object();

        /// <summary>
        /// Stays ServerId.Empty until UpdateSelectedServer is called. Every incoming reply and
        /// event is compared against it.
        /// </summary>
        private ServerId selectedServerId;
        /// <summary>
        /// The last registration reply that was accepted. RetryPartialRegistration reads its
        /// reconnect page key from here.
        /// </summary>
        private SiteRegistrationInformationDto siteRegistrationInformation;

        /// <summary>
        /// There is one source for each kind of request. A new force-offline request cancels only
        /// the previous force-offline request, and so on.
        /// </summary>
        private CancellationTokenSource setForceOfflineCts;
        private CancellationTokenSource setInventorySyncCts;
        private CancellationTokenSource updateSelectedServerCts;

        public CloudInformationControlViewModel(IComponentDialogService componentDialogService, ISiteRegistrationService siteRegistrationService, IWebPageCacheService webPageCacheService, IConnectivityStatusService connectivityStatusService, IInventorySyncSettingsService inventorySyncSettingsService, IAuditLogService auditLogService)
        {
            this.componentDialogService = componentDialogService;
            this.siteRegistrationService = siteRegistrationService;
            this.webPageCacheService = webPageCacheService;
            this.connectivityStatusService = connectivityStatusService;
            this.inventorySyncSettingsService = inventorySyncSettingsService;
            this.auditLogService = auditLogService;

            // The two toggle commands take no parameter. They act on whatever value the bound
            // property holds when they run.
            ForceOfflineCommand = new RelayCommand(ForceOffline);
            ToggleInventorySyncCommand = new RelayCommand(ToggleInventorySync);
            OpenMySystemsCommand = new RelayCommandAsync(OpenMySystemsAsync);
            RetryPartialRegistrationCommand = new RelayCommand(RetryPartialRegistration);
            // The panel treats the system as online until UpdateSystemOnline reports otherwise.
            IsSystemOnline = true;
        }

        public ICommand ForceOfflineCommand { get; }

        public ICommand ToggleInventorySyncCommand { get; }

        public ICommand OpenMySystemsCommand { get; }

        public ICommand RetryPartialRegistrationCommand { get; }

        public RegistrationStatus RegistrationStatus { get => Get<RegistrationStatus>(); set => Set(value); }

        public bool IsLicenseManagementConnected { get => Get<bool>(); set => Set(value); }

        public bool IsInventorySyncEnabled { get => Get<bool>(); set => Set(value); }

        public bool IsSystemOnline { get => Get<bool>(); set => Set(value); }

        /// <inheritdoc />
        public override void OnLoaded()
        {
            base.OnLoaded();

            connectivityStatusService.ConnectivityStatusChanged += OnConnectivityStatusChanged;
            siteRegistrationService.SiteRegistrationChanged += OnSiteRegistrationChanged;

            // Re-fetches registration on load, but only once a server has already been selected.
            UpdateSiteRegistrationInformation();
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            connectivityStatusService.ConnectivityStatusChanged -= OnConnectivityStatusChanged;
            siteRegistrationService.SiteRegistrationChanged -= OnSiteRegistrationChanged;

            // Each source is cancelled and disposed under the shared lock, so background work for
            // this panel is told to stop when the view unloads.
            LicenseManagementHelper.CancelAndDisposeCts(ref setForceOfflineCts, cancellationTokenSourceLock);
            LicenseManagementHelper.CancelAndDisposeCts(ref setInventorySyncCts, cancellationTokenSourceLock);
            LicenseManagementHelper.CancelAndDisposeCts(ref updateSelectedServerCts, cancellationTokenSourceLock);
        }

        /// <summary>
        /// The id is stored before any fetch starts, so the fetches and their replies are checked
        /// against the new server. Both fetches share one token, and a later call to this method
        /// cancels both of them.
        /// </summary>
        public void UpdateSelectedServer(ServerId newServerId)
        {
            Log.Debug($"Selected server changed to server {newServerId}");

            selectedServerId = newServerId;

            var cancellationToken = LicenseManagementHelper.ResetCtsToken(ref updateSelectedServerCts, cancellationTokenSourceLock);

            UpdateSiteRegistrationInformation();

            // This fetch and the next one run independently. Each result goes through a Refresh
            // method that ignores replies for a server that is no longer selected.
            _ = Task.Run(async () =>
            {
                // The lambda reads the selectedServerId field when it runs, not the newServerId
                // parameter.
                var connectivityStatus = await connectivityStatusService.GetConnectivityStatusAsync(selectedServerId, cancellationToken)
                                                                        .ConfigureAwait(false);

                RefreshForceOffline(connectivityStatus);
            });

            _ = Task.Run(async () =>
            {
                var inventorySyncSettings = await inventorySyncSettingsService.GetIsEnabledAsync(selectedServerId, cancellationToken)
                                                                              .ConfigureAwait(false);

                RefreshInventorySyncToggle(inventorySyncSettings);
            });
        }

        /// <summary>
        /// Only records the flag; it does not start any fetch.
        /// </summary>
        public void UpdateSystemOnline(bool isOnline)
        {
            Log.Debug($"Server internet availability changed to {isOnline}");

            IsSystemOnline = isOnline;
        }

        private void OnSiteRegistrationChanged(object sender, EventArgs<SiteRegistrationInformationDto> e)
        {
            // Registration changes for other servers are ignored.
            if (e.Data.ServerId != selectedServerId)
            {
                return;
            }

            UpdateSiteRegistrationInformation(e.Data);
        }

        private void OnConnectivityStatusChanged(object sender, EventArgs<ConnectivityStatus> e)
        {
            // Connectivity changes for other servers are ignored.
            if (e.Data.ServerId != selectedServerId)
            {
                return;
            }

            RefreshForceOffline(e.Data);
        }

        /// <summary>
        /// Background fetch. The reply is applied by the overload below, which checks the server id
        /// again.
        /// </summary>
        private void UpdateSiteRegistrationInformation()
        {
            if (selectedServerId == ServerId.Empty)
            {
                return;
            }

            _ = Task.Run(async () =>
            {
                var siteRegistrationInformationDto = await siteRegistrationService.GetSiteRegistrationInformationAsync(selectedServerId)
                                                                                  .ConfigureAwait(false);

                UpdateSiteRegistrationInformation(siteRegistrationInformationDto);
            });
        }

        private void UpdateSiteRegistrationInformation(SiteRegistrationInformationDto siteRegistrationInformationDto)
        {
            // Null or stale-server replies are ignored, so a reply for an earlier selection cannot
            // overwrite the status.
            if (siteRegistrationInformationDto?.ServerId != selectedServerId)
            {
                return;
            }

            siteRegistrationInformation = siteRegistrationInformationDto;
            // The raw status from the reply is mapped to the RegistrationStatus that the view
            // uses.
            RegistrationStatus = siteRegistrationInformation.RegistrationStatus.ToRegistrationStatus();
        }

        /// <summary>
        /// Logs and audits using the current IsLicenseManagementConnected. It then asks the service
        /// to set force-offline to the opposite value: connected true sends force-offline false.
        /// </summary>
        private void ForceOffline()
        {
            Log.Info($"User toggled automatic licensing to {IsLicenseManagementConnected}");

            auditLogService.PostAuditLog(
                selectedServerId,
                DateTime.Now,
                null,
                IsLicenseManagementConnected ? DetailedLogType.LicenseAutomaticLicensingEnabled : DetailedLogType.LicenseAutomaticLicensingDisabled,
                LogCategoryType.Configuration);

            // A new request cancels any earlier force-offline request that has not finished.
            var cancellationToken = LicenseManagementHelper.ResetCtsToken(ref setForceOfflineCts, cancellationTokenSourceLock);

            // The request is not awaited. The displayed value changes only when a connectivity
            // event or a refresh reports back.
            _ = Task.Run(async () => await connectivityStatusService.ToggleForceOfflineAsync(selectedServerId, !IsLicenseManagementConnected, cancellationToken).ConfigureAwait(false));
        }

        /// <summary>
        /// A null status or a status for another server is dropped. Otherwise the switch shows the
        /// inverse of IsForceOffline: IsForceOffline true displays as not connected.
        /// </summary>
        private void RefreshForceOffline(ConnectivityStatus connectivityStatus)
        {
            if (connectivityStatus?.ServerId != selectedServerId)
            {
                return;
            }

            IsLicenseManagementConnected = !connectivityStatus.IsForceOffline;
            Log.Debug($"Automatic licensing refreshed to {IsLicenseManagementConnected}");
        }

        /// <summary>
        /// The same pattern as ForceOffline, but IsInventorySyncEnabled is sent to the service as
        /// it is, without inversion.
        /// </summary>
        private void ToggleInventorySync()
        {
            Log.Info($"User toggled inventory sync to {IsInventorySyncEnabled}");

            auditLogService.PostAuditLog(
                selectedServerId,
                DateTime.Now,
                null,
                IsInventorySyncEnabled ? DetailedLogType.InventorySyncSettingEnabled : DetailedLogType.InventorySyncSettingDisabled,
                LogCategoryType.Configuration);

            var cancellationToken = LicenseManagementHelper.ResetCtsToken(ref setInventorySyncCts, cancellationTokenSourceLock);

            _ = Task.Run(async () => await inventorySyncSettingsService.SetIsEnabledAsync(selectedServerId, IsInventorySyncEnabled, cancellationToken).ConfigureAwait(false));
        }

        /// <summary>
        /// Static, because it only uses constants and a toggle. Process.Start runs on the thread
        /// pool with the URL, which relies on the shell to open the default browser.
        /// </summary>
        private static async Task OpenMySystemsAsync()
        {
            Log.Info("Clicked go to 'My Systems' in external browser");

            var url = new Uri(DevelopmentFeatures.CloudStaging ? MySystemsUrlStage : MySystemsUrlProd);

            try
            {
                await Task.Run(() =>
                {
                    return Process.Start(url.AbsoluteUri);
                });

                Log.Info("Opened Fabrikam My Systems web page in external browser");
            }
            catch (Win32Exception e)
            {
                Log.Warn("Could not open Fabrikam My Systems web page in external browser: {0}", e);
            }
            catch (ObjectDisposedException e)
            {
                Log.Warn("Could not open Fabrikam My Systems web page in external browser: {0}", e);
            }
            catch (FileNotFoundException e)
            {
                Log.Warn("Could not open Fabrikam My Systems web page in external browser: {0}", e);
            }
        }
        /// <summary>
        /// A null reply or a reply for another server leaves the switch unchanged.
        /// </summary>
        private void RefreshInventorySyncToggle(InventorySyncSettings inventorySyncSettings)
        {
            if (inventorySyncSettings?.ServerId != selectedServerId)
            {
                return;
            }

            IsInventorySyncEnabled = inventorySyncSettings.IsEnabled;
            Log.Debug($"Inventory sync setting refreshed to {IsInventorySyncEnabled}");
        }

        /// <summary>
        /// The dialog opens only when the stored registration has a reconnect page key and the page
        /// cache holds that page for the selected server. In every other case a warning is logged.
        /// </summary>
        private void RetryPartialRegistration()
        {
            Log.Info("Clicked retry partial site registration");

            if (siteRegistrationInformation?.ReconnectWebPageKey is not null)
            {
                if (webPageCacheService.TryFindWebPage(siteRegistrationInformation.ReconnectWebPageKey, selectedServerId, out var componentWebPage))
                {
                    componentDialogService.OpenComponentDialog(componentWebPage);
                    return;
                }
            }

            Log.Warn("Could not open Cloud Service Reconnect web page dialog, since it does not exist.");
        }
    }
}
