/*
 * Status bar view model that shows a new-version indicator and opens the server update
 * configuration page when clicked. While loaded it listens to the check service and to server add,
 * remove and connection-state events. Server changes start a new check pass in the service. The
 * service's SystemUpdateAvailable event then refreshes the indicator from the service's cached
 * flag combined with the user's permissions. Subscriptions are added on load and removed on
 * unload, so the indicator only updates while the view is loaded.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Extensions;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using CA.Core.Telemetering;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Tab;

namespace Client.Configuration.Server.Update.SystemUpdateStatus.Private;

[SingleInstance]
internal class SystemUpdateStatusBarViewModel : ViewModelBase, ISystemUpdateStatusBarViewModel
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
        get => Get<ICommand>();
        private set => Set(value);
    }

    /// <summary>
    /// True only when the service's cached flag is set and some connected server grants system
    /// management permission.
    /// </summary>
    public bool SystemUpdateAvailable
    {
        get => Get<bool>();
        private set => Set(value);
    }

    /// <summary>
    /// Reads the service's current flag right away without starting a new check, so the indicator
    /// reflects any result found before the view loaded.
    /// </summary>
    public override async Task OnLoadedAsync()
    {
        systemUpdateCheckService.SystemUpdateAvailable += SystemUpdateAvailableHandler;
        serverInformationService.ServerAdded += OnServerAdded;
        serverInformationService.ServerRemoved += OnServerRemoved;
        serverInformationService.ServerConnectionStateChanged += OnServerConnectionsChanged;

        RefreshSystemUpdateAvailableWithoutCheck();

        await base.OnLoadedAsync();
    }

    /// <summary>
    /// Removes exactly the four handlers added on load, so an unloaded view no longer reacts to
    /// server changes or starts checks.
    /// </summary>
    public override async Task OnUnloadedAsync()
    {
        systemUpdateCheckService.SystemUpdateAvailable -= SystemUpdateAvailableHandler;
        serverInformationService.ServerAdded -= OnServerAdded;
        serverInformationService.ServerRemoved -= OnServerRemoved;
        serverInformationService.ServerConnectionStateChanged -= OnServerConnectionsChanged;

        await base.OnUnloadedAsync();
    }

    private void SystemUpdateAvailableHandler(object sender, NewPribeVoVersionEventArgs e) {
        RefreshSystemUpdateAvailableWithoutCheck();
    }

    /// <summary>
    /// Any change to the server set starts a full check pass; its outcome comes back through
    /// SystemUpdateAvailableHandler, not through this call.
    /// </summary>
    private void OnServerAdded(object sender, ServersChangedEventArgs e) =>
        systemUpdateCheckService.CheckForUpdatesIfPossibleAsync(CancellationToken.None).CrashOnFaulted();

    private void OnServerRemoved(object sender, ServersChangedEventArgs e) =>
        systemUpdateCheckService.CheckForUpdatesIfPossibleAsync(CancellationToken.None).CrashOnFaulted();

    private void OnServerConnectionsChanged(object sender, ServerConnectionStateChangedEventArgs e) =>
        systemUpdateCheckService.CheckForUpdatesIfPossibleAsync(CancellationToken.None).CrashOnFaulted();

    /// <summary>
    /// Telemetry is recorded before navigating to the server update page.
    /// </summary>
    private void GoToSystemUpdateConfigurationPage()
    {
        NewVersionLinkClickedTelemetry();
        configurationPageService.GoToConfigurationPage(ConfigureItemId.ServerUpdate);
    }

    private void NewVersionLinkClickedTelemetry()
    {
        Telemetry.Event(TelemetryCategory.NoDeviceRequired, "NewAcsVersionBarItemClicked");
    }

    private void RefreshSystemUpdateAvailableWithoutCheck()
    {
        // If either service is missing, the method returns and leaves the indicator unchanged.
        if (serverInformationService is null || cacheService is null)
        {
            return;
        }

        // Only connected servers count. A missing cache or missing permissions yields null, and
        // the comparison with true makes that false. For example, one connected server without a
        // cache plus one connected server with CanManageSystem gives true.
        var hasPermissions = serverInformationService.GetAllConnectionStates()
            .Where(s => s.Value == ServerConnectionState.Connected)
            .Any(s => cacheService.TryGetCache<IUserPermissionCache>(s.Key)?.Permissions?.CanManageSystem == true);

        // The non-short-circuit & evaluates both operands. A cached flag of true with no permitted
        // server gives false, which hides the indicator.
        SystemUpdateAvailable = systemUpdateCheckService.UpdateAvailable & hasPermissions;
    }
}
