/*
 * View model for a cloud-status panel that follows one selected server. It tracks that server's
 * site registration, whether its cloud service component is running, whether the system is online,
 * and whether a syncing spinner should show. Loading subscribes to registration changes, web page
 * cache flushes and component status updates, then starts a registration fetch; unloading removes
 * the same subscriptions. Choosing a server starts a background registration fetch, and each reply
 * that passes the server filter triggers a recheck of the cloud service component. Both commands
 * open web pages looked up in the cache by keys carried in the registration data.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.SiteRegistration;
using Client.Common.UI.Controls.Web;
using Client.ComponentDialog;
using WindowsClientApi.Services.Components;
using WindowsClientApi.Common.SiteRegistration.Dtos;
namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private
{
    public class CloudStatusControlViewModel : ViewModelBase {
        private readonly IComponentDialogService componentDialogService;
        private readonly ISiteRegistrationService siteRegistrationService;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly IEventMessenger eventMessenger;
        private readonly WindowsClientApi.Services.Components.IComponentFacade componentFacade;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Stays ServerId.Empty until UpdateSelectedServer runs, and no registration fetch starts
        /// while it is empty. Incoming registration data is also checked against it, so only data
        /// for this server is kept.
        /// </summary>
        private ServerId selectedServerId;
        private SiteRegistrationInformationDto siteRegistrationInformation;
        /// <summary>
        /// True while a background registration fetch is running. It shows the spinner only
        /// together with selectedServerConnected.
        /// </summary>
        private bool syncing;
        private bool selectedServerConnected;
        public ICommand OpenSiteRegistrationCommand { get; }
        public ICommand OpenDisconnectCommand { get; }
        public RegistrationStatus? RegistrationStatus {
            get => Get<RegistrationStatus?>();
            set => Set(value);
        }
        public string OrganizationName {
            get => Get<string>();
            set => Set(value);
        }
        public bool IsSystemOnline {
            get => Get<bool>();
            set => Set(value);
        }
        public bool IsCloudServiceRunning {
            get => Get<bool>();
            set => Set(value);
        }
        public bool IsRemoteAccessV2Server {
            get => Get<bool>();
            set => Set(value);
        }
        /// <summary>
        /// Only UpdateSyncingSpinner writes this property.
        /// </summary>
        public bool ShowSyncingSpinner {
            get => Get<bool>();
            private set => Set(value);
        }
        public CloudStatusControlViewModel(IComponentDialogService componentDialogService, ISiteRegistrationService siteRegistrationService, IWebPageCacheService webPageCacheService, IEventMessenger eventMessenger, WindowsClientApi.Services.Components.IComponentFacade componentFacade, IServerInformationService serverInformationService) : base() {
            OpenSiteRegistrationCommand = new RelayCommand(OpenSiteRegistration);
            OpenDisconnectCommand = new RelayCommand(OpenDisconnect);
            this.componentDialogService = componentDialogService;
            this.siteRegistrationService = siteRegistrationService;
            this.webPageCacheService = webPageCacheService;
            this.eventMessenger = eventMessenger;
            this.componentFacade = componentFacade;
            this.serverInformationService = serverInformationService;
            // The panel starts as online and running. These values change only through
            // UpdateSystemOnline and UpdateIsCloudServiceRunningAsync.
            IsSystemOnline = true;
            IsCloudServiceRunning = true;
            IsRemoteAccessV2Server = false;
        }
        public override void OnLoaded() {
            base.OnLoaded();
            // Each handler added here is removed in OnUnloaded. The fetch at the end fills the
            // panel for whatever server is already selected.
            siteRegistrationService.SiteRegistrationChanged += OnSiteRegistrationChanged;
            webPageCacheService.FlushPerformed += OnWebPageCacheFlushPerformed;
            eventMessenger.Subscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);
            UpdateSiteRegistrationInformation();
        }
        public override void OnUnloaded() {
            siteRegistrationService.SiteRegistrationChanged -= OnSiteRegistrationChanged;
            webPageCacheService.FlushPerformed -= OnWebPageCacheFlushPerformed;
            eventMessenger.Unsubscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);
            base.OnUnloaded();
        }
        /// <summary>
        /// The selection is stored before the fetch starts, so a reply still arriving for the
        /// previous server fails the ServerId check and is dropped. If no server information
        /// matches the id, IsRemoteAccessV2Server falls back to false.
        /// </summary>
        public void UpdateSelectedServer(ServerId newServerId) {
            Log.Debug($"Selected server changed to server {newServerId}");
            selectedServerId = newServerId;
            var serverInfo = serverInformationService.GetAllServerInformation()
                .Where(server => server.ServerId == selectedServerId)
                .FirstOrDefault();
            IsRemoteAccessV2Server = serverInfo?.IsRemoteAccessV2Server ?? false;
            UpdateSiteRegistrationInformation();
        }
        /// <summary>
        /// The spinner is recomputed right away, so a connection change during a fetch shows or
        /// hides it at once.
        /// </summary>
        public void UpdateSelectedServerConnected(bool serverConnected) {
            selectedServerConnected = serverConnected;
            UpdateSyncingSpinner();
        }
        /// <summary>
        /// This only updates the flag. Registration data is not fetched again.
        /// </summary>
        public void UpdateSystemOnline(bool isOnline) {
            Log.Debug($"Server internet availability changed to {isOnline}");
            IsSystemOnline = isOnline;
        }
        /// <summary>
        /// The running check depends on TryFindWebPage finding the registration page in the cache,
        /// so it is repeated after every cache flush.
        /// </summary>
        private void OnWebPageCacheFlushPerformed(object sender, FlushPerformedEventArgs e) {
            UpdateIsCloudServiceRunningAsync().CrashOnFaulted();
        }
        private void OnSiteRegistrationChanged(object sender, EventArgs<SiteRegistrationInformationDto> e) {
            // Events for other servers are ignored here. The DTO overload then applies its own
            // check against the selection.
            if (!e.Data.ServerId.Equals((System.Guid)selectedServerId)) {
                return;
            }
            UpdateSiteRegistrationInformation(e.Data);
        }
        private void OnComponentStatusUpdated(ComponentStatusUpdatedEventArgs obj) {
            UpdateIsCloudServiceRunningAsync().CrashOnFaulted();
        }
        /// <summary>
        /// A null DTO gives a null ServerId and is dropped by the same comparison.
        /// </summary>
        private void UpdateSiteRegistrationInformation(SiteRegistrationInformationDto siteRegistrationInformationDto) {
            // A reply for a server that is no longer selected is dropped.
            if (siteRegistrationInformationDto?.ServerId != selectedServerId) {
                return;
            }
            siteRegistrationInformation = siteRegistrationInformationDto;
            RegistrationStatus = Convert.ToRegistrationStatus(siteRegistrationInformation.RegistrationStatus);
            OrganizationName = siteRegistrationInformation.OrganizationName;
            UpdateIsCloudServiceRunningAsync().CrashOnFaulted();
        }
        /// <summary>
        /// The service counts as running only when three things hold: registration data has a web
        /// page key, it has a cloud service component id, and that page is cached for the selected
        /// server. If any of these fails, the flag is set to false without asking the facade.
        /// </summary>
        private async Task UpdateIsCloudServiceRunningAsync() {
            if (siteRegistrationInformation is not { SiteRegistrationWebPageKey: { } } || siteRegistrationInformation?.CloudServiceComponentId == null ||
                !webPageCacheService.TryFindWebPage(siteRegistrationInformation.SiteRegistrationWebPageKey, selectedServerId, out _)) {
                IsCloudServiceRunning = false;
                Log.Debug($"Cloud Service status updated (component page not registered)");
                return;
            }
            try {
                var component = await componentFacade.TryGetComponentAsync(new ComponentIdDto((System.Guid)selectedServerId, siteRegistrationInformation?.CloudServiceComponentId));
                // A component that is not found counts as stopped, and so does any status other
                // than Running.
                IsCloudServiceRunning = component != null && component.Status.Equals(ComponentStatusDto.Running);
                Log.Debug($"Cloud Service status updated ({(IsCloudServiceRunning ? "running" : "stopped")})");
            }
            catch (Exception e) when (e.IsNotFatal()) {
                // After a non-fatal failure, IsCloudServiceRunning keeps its previous value.
                Log.Debug($"Cloud Service status update failed, {e}.");
            }
        }
        /// <summary>
        /// Sets syncing and refreshes the spinner before the work is queued. The fetch and the
        /// updates that follow it then run on a thread-pool thread, not the caller's.
        /// </summary>
        private void UpdateSiteRegistrationInformation() {
            if (selectedServerId == ServerId.Empty) {
                return;
            }
            syncing = true;
            UpdateSyncingSpinner();
            Task.Run(async () => {
                try {
                    // selectedServerId is read when the task runs. If the user switches servers
                    // mid-fetch, the reply no longer matches the current selection and the DTO
                    // overload drops it.
                    UpdateSiteRegistrationInformation(await siteRegistrationService.GetSiteRegistrationInformationAsync(selectedServerId));
                }
                catch (Exception e) when (e.IsNotFatal()) {
                    Log.Warn($"Failed to update site registration status, some information might be outdated!\n{e}");
                }
                // Reached after a successful fetch or a logged non-fatal failure. In both cases
                // the spinner is cleared.
                syncing = false;
                UpdateSyncingSpinner();
            });
        }
        /// <summary>
        /// Needs registration data with a page key and a matching cached page for the selected
        /// server. Otherwise it only logs a warning and nothing opens.
        /// </summary>
        private void OpenSiteRegistration() {
            Log.Info("Clicked open site registration button");
            if (siteRegistrationInformation is not null and { SiteRegistrationWebPageKey: { } } &&
                webPageCacheService.TryFindWebPage(siteRegistrationInformation.SiteRegistrationWebPageKey, selectedServerId, out var componentWebPageModel)
            ) {
                componentDialogService.OpenComponentDialog(componentWebPageModel, true, BrowserSession.ConnectedServicesAuth);
            }
            else {
                Log.Warn("Could not open site registration web page, since it does not exist.");
            }
        }
        /// <summary>
        /// Follows the same lookup as OpenSiteRegistration but uses DisconnectWebPageKey, and
        /// passes false where OpenSiteRegistration passes true.
        /// </summary>
        private void OpenDisconnect() {
            Log.Info("Clicked open disconnect button");
            if (siteRegistrationInformation is not null and { DisconnectWebPageKey: { } } &&
                webPageCacheService.TryFindWebPage(siteRegistrationInformation.DisconnectWebPageKey, selectedServerId, out var componentWebPageModel)
            ) {
                componentDialogService.OpenComponentDialog(componentWebPageModel, false, BrowserSession.ConnectedServicesAuth);
            }
            else {
                Log.Warn("Could not open disconnect web page, since it does not exist.");
            }
        }
        /// <summary>
        /// For example, syncing true with the server disconnected hides the spinner, and syncing
        /// true with the server connected shows it.
        /// </summary>
        private void UpdateSyncingSpinner() {
            ShowSyncingSpinner = syncing && selectedServerConnected;
        }
    }
}
