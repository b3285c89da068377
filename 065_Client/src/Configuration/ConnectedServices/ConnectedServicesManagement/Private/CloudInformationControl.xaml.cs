/*
 * Shows the cloud connection state of the server picked in the options dialog and lets the user
 * act on it. UpdateSelectedServer stores the server id, gets a fresh token for its background
 * fetches, and starts fetches of site registration, connectivity and inventory-sync settings.
 * Those replies, and the events subscribed in OnLoaded, pass through handlers that drop any data
 * whose ServerId is not the current selection, so bindings only ever show the selected server.
 * Each user command fires its server call on the thread pool with its own CancellationTokenSource.
 * All three sources are guarded by one shared lock, and OnUnloaded unsubscribes from the events
 * and cancels the sources.
 */
#nullable enable

using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.LicenseHandlingNew;
using Client.Common.SiteRegistration;
using CA.Core.Processes;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.InventorySync;
using Client.Common.UI.Controls.Web;
using Client.ComponentDialog;
using WindowsClientApi.Common.ConnectedServices;
using WindowsClientApi.Common.ConnectedServices.Dtos;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.SiteRegistration.Dtos;
using WindowsClientApi.Services.Components;

namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private
{
    /// <summary>
    /// Components for the Cloud Information part of the Connected Services tab.
    /// </summary>
    public partial class CloudInformationControl : UserControl
    {
        /// <summary>
        /// Creates a new CloudInformationControl
        /// </summary>
        public CloudInformationControl()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// ViewModel for the Cloud Information part of the Connected Services tab.
    /// </summary>
    public class CloudInformationControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Fallback address for the My Systems command, used when no server is selected, the server
        /// returns no usable URL, or the fetch throws.
        /// </summary>
        private const string DefaultMySystemsUrl = "https://mysystems.telvonex.com/";

        private readonly IComponentDialogService componentDialogService;
        private readonly ISiteRegistrationService siteRegistrationService;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly IConnectivityStatusService connectivityStatusService;
        private readonly IInventorySyncSettingsService inventorySyncSettingsService;
        private readonly IConnectedServicesUrlFacade connectedServicesUrlFacade;
        private readonly IEventMessenger eventMessenger;
        private readonly WindowsClientApi.Services.Components.IComponentFacade componentFacade;
        private readonly IConnectedServicesUrlAppender connectedServicesUrlAppender;
        private readonly IProcessService processService;
        /// <summary>
        /// Guards the three CancellationTokenSource fields below; every helper call that resets or
        /// cancels one of them passes this same object.
        /// </summary>
        private readonly object cancellationTokenSourceLock;

        /// <summary>
        /// Read at run time by background tasks and event handlers, so a reply is checked against
        /// the selection current when it arrives, not when it was requested. Compared with
        /// ServerId.Empty to skip server calls before a real server is chosen.
        /// </summary>
        private ServerId selectedServerId;
        /// <summary>
        /// Last registration reply accepted for the selected server, null until the first one
        /// arrives. It supplies CloudServiceComponentId for the running check and
        /// ReconnectWebPageKey for the retry command.
        /// </summary>
        private SiteRegistrationInformationDto? siteRegistrationInformation;
        /// <summary>
        /// One source per kind of operation, so a new request of one kind goes through its own
        /// source and leaves pending calls of the other kinds alone.
        /// </summary>
        private CancellationTokenSource? setForceOfflineCts;
        private CancellationTokenSource? setInventorySyncCts;
        private CancellationTokenSource? updateSelectedServerCts;

        /// <summary>
        /// Creates a new CloudInformationControlViewModel
        /// </summary>
        public CloudInformationControlViewModel(
            IComponentDialogService componentDialogService,
            ISiteRegistrationService siteRegistrationService,
            IWebPageCacheService webPageCacheService,
            IConnectivityStatusService connectivityStatusService,
            IInventorySyncSettingsService inventorySyncSettingsService,
            IConnectedServicesUrlFacade connectedServicesUrlFacade,
            IEventMessenger eventMessenger,
            WindowsClientApi.Services.Components.IComponentFacade componentFacade,
            IConnectedServicesUrlAppender connectedServicesUrlAppender,
            IProcessService processService)
        {
            cancellationTokenSourceLock = new object();

            this.componentDialogService = componentDialogService;
            this.siteRegistrationService = siteRegistrationService;
            this.webPageCacheService = webPageCacheService;
            this.connectivityStatusService = connectivityStatusService;
            this.inventorySyncSettingsService = inventorySyncSettingsService;
            this.connectedServicesUrlFacade = connectedServicesUrlFacade;
            this.eventMessenger = eventMessenger;
            this.componentFacade = componentFacade;
            this.connectedServicesUrlAppender = connectedServicesUrlAppender;
            this.processService = processService;

            // ForceOffline and ToggleInventorySync return at once and leave their server calls
            // running in the background; OpenMySystems is awaited by its async command.
            ForceOfflineCommand = new RelayCommand(ForceOffline);
            ToggleInventorySyncCommand = new RelayCommand(ToggleInventorySync);
            OpenMySystemsCommand = new RelayCommandAsync(OpenMySystemsAsync);
            RetryPartialRegistrationCommand = new RelayCommand(RetryPartialRegistration);

            // default to true to be able to show any cloud-linked features before first update
            IsSystemOnline = true;
            IsCloudServiceRunning = true;
        }

        // Commands
        /// <summary>
        /// Command to request that we go offline
        /// </summary>
        public System.Windows.Input.ICommand ForceOfflineCommand { get; }

        /// <summary>
        /// Command to request that we toggle the inventory sync option
        /// </summary>
        public System.Windows.Input.ICommand ToggleInventorySyncCommand { get; }

        /// <summary>
        /// Command to go to My systems in external browser.
        /// </summary>
        public System.Windows.Input.ICommand OpenMySystemsCommand { get; }

        /// <summary>
        /// Command to request a partial site registration retry.
        /// </summary>
        public System.Windows.Input.ICommand RetryPartialRegistrationCommand { get; }

        /// <summary>
        /// Site Registration Status
        /// </summary>
        public RegistrationStatus RegistrationStatus { get => Get<RegistrationStatus>(); set => Set(value); }

        /// <summary>
        /// Is the VMS connected (or force-offline) in terms of license management?
        /// </summary>
        public bool IsLicenseManagementConnected { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Is the inventory sync service enabled or disabled?
        /// </summary>
        public bool IsInventorySyncEnabled { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Is the VMS Server online, regardless of Telvonex or third-party camera systems?
        /// </summary>
        public bool IsSystemOnline { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Is the VMS Server is running the Cloud Service and able to receive messages?
        /// </summary>
        public bool IsCloudServiceRunning { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// OnLoaded callback
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            // These subscriptions last until OnUnloaded removes them; both handlers ignore events
            // for servers other than the selected one.
            connectivityStatusService.ConnectivityStatusChanged += OnConnectivityStatusChanged;
            siteRegistrationService.SiteRegistrationChanged += OnSiteRegistrationChanged;

            // Any component status update, for any component, triggers a re-check of the cloud
            // service state.
            eventMessenger.Subscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);

            // Refetches registration on every load; nothing happens if no server has been selected
            // yet.
            UpdateSiteRegistrationInformation();
        }

        /// <summary>
        /// OnUnloaded callback
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            connectivityStatusService.ConnectivityStatusChanged -= OnConnectivityStatusChanged;
            siteRegistrationService.SiteRegistrationChanged -= OnSiteRegistrationChanged;

            eventMessenger.Unsubscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);

            // Cancels pending force-offline, inventory-sync and server-change calls so their
            // replies are not applied after the control has left the view.
            Configuration.LicenseNew.Private.LicenseManagementHelper.CancelAndDisposeCts(ref setForceOfflineCts, cancellationTokenSourceLock);
            Configuration.LicenseNew.Private.LicenseManagementHelper.CancelAndDisposeCts(ref setInventorySyncCts, cancellationTokenSourceLock);
            Configuration.LicenseNew.Private.LicenseManagementHelper.CancelAndDisposeCts(ref updateSelectedServerCts, cancellationTokenSourceLock);
        }

        /// <summary>
        /// Is called with whenever SelectedChanged has been called in OptionsDialog with the new serverId.
        /// Updates cached value for selected server, and UI control.
        /// </summary>
        /// <param name="newServerId">New server to visualize.</param>
        public void UpdateSelectedServer(ServerId newServerId)
        {
            Log.Debug($"Selected server changed to server {newServerId}");
            selectedServerId = newServerId;
            // This token is shared by the connectivity and inventory-sync fetches below; the
            // registration fetch uses CancellationToken.None instead.
            var cancellationToken = Configuration.LicenseNew.Private.LicenseManagementHelper.ResetCtsToken(ref updateSelectedServerCts, cancellationTokenSourceLock);

            UpdateSiteRegistrationInformation();

            // Fire-and-forget: nothing awaits the task. If the user selects A and then B, A's
            // reply carries ServerId A and RefreshForceOffline discards it.
            _ = Task.Run(async () =>
            {
                var newConnectivityStatus = await connectivityStatusService.GetConnectivityStatusAsync(selectedServerId, cancellationToken);
                RefreshForceOffline(newConnectivityStatus);
            });

            _ = Task.Run(async () =>
            {
                var newInventorySyncSettings = await inventorySyncSettingsService.GetIsEnabledAsync(selectedServerId, cancellationToken);
                RefreshInventorySyncToggle(newInventorySyncSettings);
            });
        }

        /// <summary>
        /// Updates system status of selected Server. This status is regarding internet availability (not camera systems).
        /// </summary>
        /// <param name="isOnline">Whether the system is online or not.</param>
        public void UpdateSystemOnline(bool isOnline)
        {
            // Affects only IsSystemOnline; IsCloudServiceRunning is set separately by
            // UpdateIsCloudServiceRunningAsync.
            Log.Debug($"Server internet availability changed to {isOnline}");
            this.IsSystemOnline = isOnline;
        }

        private void OnSiteRegistrationChanged(object sender, EventArgs<SiteRegistrationInformationDto> e)
        {
            // Site registration changes are pushed for every server, so this filter keeps other
            // servers' data out of the bindings.
            if (e.Data.ServerId != selectedServerId)
            {
                // Updates for other Servers is not visualized.
                return;
            }

            UpdateSiteRegistrationInformation(e.Data);
        }

        private void OnConnectivityStatusChanged(object sender, Telvonex.Core.Threading.EventArgs<ConnectivityStatus> e)
        {
            if (e.Data.ServerId != selectedServerId)
            {
                // Updates for other Servers is not visualized.
                return;
            }

            // A pushed status goes through the same server check as a fetched one.
            RefreshForceOffline(e.Data);
        }

        private void OnComponentStatusUpdated(ComponentStatusUpdatedEventArgs obj)
        {
            // The event data is not inspected; the component id to check comes from the stored
            // registration info.
            UpdateIsCloudServiceRunningAsync().CrashOnFaulted();
        }

        private async Task UpdateIsCloudServiceRunningAsync()
        {
            // Without registration info, or without a cloud service component id in it, the
            // service is reported as not running and no server call is made.
            if (siteRegistrationInformation?.CloudServiceComponentId == null)
            {
                IsCloudServiceRunning = false;
                return;
            }

            try
            {
                // Uses CancellationToken.None, so this lookup is not cancelled by OnUnloaded.
                var componentResponse = await componentFacade.TryGetComponentAsync(
                    new ComponentIdDto(selectedServerId, siteRegistrationInformation?.CloudServiceComponentId),
                    CancellationToken.None);

                // A null response counts as not running, and so does any status other than
                // Started.
                IsCloudServiceRunning = componentResponse != null
                                        && componentResponse.Status == ComponentStatusDto.Started;

                Log.Debug($"Cloud Service status updated ({(IsCloudServiceRunning ? "running" : "stopped")})");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // On failure IsCloudServiceRunning keeps its previous value.
                Log.Debug($"Cloud Service status update failed, {e}.");
            }
        }

        private void UpdateSiteRegistrationInformation()
        {
            // Guards both OnLoaded and UpdateSelectedServer before a real server is chosen.
            if (selectedServerId == ServerId.Empty)
            {
                // Don't try to update information from a 'fake' server id.
                return;
            }

            _ = Task.Run(async () =>
                {
                    try
                    {
                        // The reply goes through the overload below, which drops it if the
                        // selection changed while the call was in flight.
                        UpdateSiteRegistrationInformation(await siteRegistrationService.GetSiteRegistrationInformationAsync(selectedServerId, CancellationToken.None));
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        Log.Warn($"Failed to update site registration status, some information might be outdated!\n{e}");
                    }
                }
            );
        }

        private void UpdateSiteRegistrationInformation(SiteRegistrationInformationDto siteRegistrationInformationDto)
        {
            // A reply for a server that is no longer selected is dropped.
            if (siteRegistrationInformationDto?.ServerId != selectedServerId)
            {
                return;
            }

            // Stored before the running check because UpdateIsCloudServiceRunningAsync reads the
            // component id from this field.
            siteRegistrationInformation = siteRegistrationInformationDto;
            // Maps the DTO's status onto the view's RegistrationStatus type through the shared
            // Convert helper.
            RegistrationStatus = Convert.ToRegistrationStatus(siteRegistrationInformation.RegistrationStatus);
            UpdateIsCloudServiceRunningAsync().CrashOnFaulted();
        }

        private void ForceOffline()
        {
            // The value logged is the current binding value; the call below sends its negation, so
            // IsLicenseManagementConnected true sends true as the force-offline argument.
            Log.Info($"User toggled automatic licensing to {IsLicenseManagementConnected}");
            var cancellationToken = Configuration.LicenseNew.Private.LicenseManagementHelper.ResetCtsToken(ref setForceOfflineCts, cancellationTokenSourceLock);
            // The returned task is dropped; IsLicenseManagementConnected changes only through
            // RefreshForceOffline, not from this call's result.
            _ = Task.Run(async () => await connectivityStatusService.ToggleForceOfflineAsync(selectedServerId, !IsLicenseManagementConnected, cancellationToken));
        }

        private void RefreshForceOffline(ConnectivityStatus? connectivityStatus)
        {
            // Covers both a null status and one for a server that is no longer selected.
            if (connectivityStatus?.ServerId != selectedServerId)
            {
                return;
            }

            // Inverted mapping: IsForceOffline true shows licensing as disconnected, false shows
            // it connected.
            IsLicenseManagementConnected = !connectivityStatus.IsForceOffline;
            Log.Debug($"Automatic licensing refreshed to {IsLicenseManagementConnected}");
        }

        private void ToggleInventorySync()
        {
            Log.Info($"User toggled inventory sync to {IsInventorySyncEnabled}");
            var cancellationToken = Configuration.LicenseNew.Private.LicenseManagementHelper.ResetCtsToken(ref setInventorySyncCts, cancellationTokenSourceLock);
            // Unlike ForceOffline, the current IsInventorySyncEnabled value is sent as is, not
            // negated.
            _ = Task.Run(async () => await inventorySyncSettingsService.SetIsEnabledAsync(selectedServerId, IsInventorySyncEnabled, cancellationToken));
        }

        private async Task OpenMySystemsAsync()
        {
            Log.Info("Clicked go to 'My Systems' in external browser");

            var url = await FetchMySystemsAddressAsync();
            // The result of TryOpen is not checked, so a failed launch produces no log entry here.
            processService.TryOpen(url);
        }

        private void RefreshInventorySyncToggle(InventorySyncSettings? inventorySyncSettings)
        {
            // Drops null settings and replies for a server that is no longer selected.
            if (inventorySyncSettings?.ServerId != selectedServerId)
            {
                return;
            }

            IsInventorySyncEnabled = inventorySyncSettings.IsEnabled;
            Log.Debug($"Inventory sync setting refreshed to {IsInventorySyncEnabled}");
        }

        private void RetryPartialRegistration()
        {
            Log.Info("Clicked retry partial site registration");

            // Needs stored registration info with a reconnect key, and a page for that key and
            // server in the web page cache; otherwise a warning is logged.
            if(siteRegistrationInformation?.ReconnectWebPageKey != null && webPageCacheService.TryFindWebPage(siteRegistrationInformation.ReconnectWebPageKey, selectedServerId, out ComponentWebPageModel? cachedWebPage))
            {
                // After TryFindWebPage succeeds, cachedWebPage is treated as non-null, hence the
                // null-forgiving operator.
                componentDialogService.OpenComponentDialog(cachedWebPage!, false, BrowserSession.ConnectedServicesAuth);
            }
            else
            {
                Log.Warn("Could not open Cloud Service Reconnect web page dialog, since it does not exist.");
            }
        }

        /// <summary>
        /// Constructs TELVONEX My Systems address with base URL fetched 
        /// from server and current display language and theme.
        /// </summary>
        /// <returns>TELVONEX My Systems address uri</returns>
        private async Task<Uri> FetchMySystemsAddressAsync()
        {
            // Without a selected server the default is returned and the server is not queried.
            if (selectedServerId == ServerId.Empty)
            {
                return new Uri(DefaultMySystemsUrl);
            }

            try
            {
                var mySystemsUrlDto = await connectedServicesUrlFacade.GetMySystemsUrlAsync(selectedServerId, CancellationToken.None);
                // A null DTO, a null Url or an empty string all fall through to the default
                // address below.
                var mySystemsUrl = mySystemsUrlDto?.Url?.ToString() ?? String.Empty;

                if (!string.IsNullOrEmpty(mySystemsUrl))
                {
                    Log.Debug($"Fetched TELVONEX My Systems address ({mySystemsUrl}) from server");
                    // The theme is appended first and the language is then appended to that
                    // result; the theme and language values come from the appender.
                    var urlWithTheme = connectedServicesUrlAppender.AppendWithCurrentTheme(mySystemsUrlDto!.Url);
                    return connectedServicesUrlAppender.AppendWithCurrentLanguage(urlWithTheme);
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Errors are logged and swallowed, and control falls through to the default
                // address.
                Log.Warn("Failed to fetch TELVONEX My Systems address from server: {0}", e);
            }

            Log.Debug("No TELVONEX My Systems address was found, returning default");
            return new Uri(DefaultMySystemsUrl);
        }
    }
}
