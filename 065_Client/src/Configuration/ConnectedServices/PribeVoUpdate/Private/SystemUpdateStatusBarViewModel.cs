/*
 * Drives the status-bar indicator for a newer program version and the link that opens the update
 * page. The flag is true only when the update service reports an update and at least one connected
 * server grants system management. It is recomputed when the view loads, when the service raises
 * SystemUpdateAvailable, and when servers are added or removed. Handlers are attached on load and
 * detached on unload.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using CA.Core.FeatureToggling;
using CA.Core.Telemetering;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Tab;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private
{
    [SingleInstance]
    public class SystemUpdateStatusBarViewModel : ViewModelBase, ISystemUpdateStatusBarViewModel
    {
        private readonly ISystemUpdateCheckService systemUpdateCheckService;
        private readonly IConfigurationPageService configurationPageService;
        private readonly ICacheService cacheService;
        private readonly IServerInformationService serverInformationService;

        public SystemUpdateStatusBarViewModel(ISystemUpdateCheckService systemUpdateCheckService, IConfigurationPageService configurationPageService, ICacheService cacheService, IServerInformationService serverInformationService)
        {
            this.systemUpdateCheckService = systemUpdateCheckService;
            this.configurationPageService = configurationPageService;
            this.cacheService = cacheService;
            this.serverInformationService = serverInformationService;
            RedirectToSystemUpdatePage = new RelayCommand(GoToSystemUpdateConfigurationPage);
        }

        public ICommand RedirectToSystemUpdatePage
        {
            get { return Get<ICommand>(); }
            private set { Set(value); }
        }

        public bool SystemUpdateAvailable
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public override async Task OnLoadedAsync()
        {
            systemUpdateCheckService.SystemUpdateAvailable += SystemUpdateAvailableHandler;
            serverInformationService.ServerAdded += ServerInformationServiceOnServerAdded;
            serverInformationService.ServerRemoved += ServerInformationServiceOnServerRemoved;
            // Refreshes right after subscribing, so a result found while the view was unloaded
            // shows without waiting for the next event.
            RefreshSystemUpdateAvailable();
            await base.OnLoadedAsync();
        }

        public override async Task OnUnloadedAsync()
        {
            // Removes every handler attached in OnLoadedAsync; a handler left attached would be
            // added again on each later load and run the refresh more than once per event.
            systemUpdateCheckService.SystemUpdateAvailable -= SystemUpdateAvailableHandler;
            serverInformationService.ServerAdded -= ServerInformationServiceOnServerAdded;
            serverInformationService.ServerRemoved -= ServerInformationServiceOnServerRemoved;
            await base.OnUnloadedAsync();
        }

        /// <summary>
        /// Ignores the event data and recomputes from UpdateAvailable, so the server permission
        /// check still applies.
        /// </summary>
        private void SystemUpdateAvailableHandler(object sender, NewPribeVoVersionEventArgs e)
        {
            RefreshSystemUpdateAvailable();
        }

        private void ServerInformationServiceOnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            RefreshSystemUpdateAvailable();
        }

        private void ServerInformationServiceOnServerAdded(object sender, ServersChangedEventArgs e)
        {
            RefreshSystemUpdateAvailable();
        }

        private void GoToSystemUpdateConfigurationPage()
        {
            // Telemetry is recorded before navigating, whichever page is chosen.
            NewVersionLinkClickedTelemetry();

            // The development feature flag chooses between the server update page and the
            // camera-station update page.
            if (DevelopmentFeatures.UpdateServiceAgent)
            {
                configurationPageService.GoToConfigurationPage(ConfigureItemId.ServerUpdate);
            }
            else
            {
               configurationPageService.GoToConfigurationPage(ConfigureItemId.CameraStationUpdate);
            }

        }

        private void NewVersionLinkClickedTelemetry()
        {
            Telemetry.Event(TelemetryCategory.UsageBehavior, "NewAcsVersionBarItemClicked");
        }
        
        private void RefreshSystemUpdateAvailable()
        {
            // The early return leaves the flag at its previous value.
            if (serverInformationService == null || cacheService == null)
            {
                return;
            }

            // A server counts only when it is Connected and its permission cache reports
            // CanManageSystem true; a missing cache or permissions object counts as no. Example:
            // one connected server without the right and one disconnected server with it give
            // false, even when an update is available.
            var serverWithCameraPermissions = serverInformationService.GetAllConnectionStates()
                .Where(s => s.Value == ServerConnectionState.Connected)
                .Any(s => cacheService.TryGetCache<IUserPermissionCache>(s.Key)?.Permissions?.CanManageSystem == true);

            SystemUpdateAvailable = systemUpdateCheckService.UpdateAvailable && serverWithCameraPermissions;
        }
    }
}
