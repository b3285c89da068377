/*
 * Decides whether any connected server reports a newer program version, and notifies listeners
 * after each check. A pass resets the shared UpdateAvailable flag and walks every known server. It
 * asks only servers that are connected and whose cached user permissions allow system management,
 * and stops at the first one reporting a new version. Passes start from callers and from every
 * UpdateStatusChangedEventArgs message the constructor subscribes to. Each pass ends by raising
 * SystemUpdateAvailable, so subscribers read the flag afterwards.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Extensions;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.UpdateServiceAgent;

namespace Client.Configuration.Server.Update.SystemUpdateStatus.Private;

[SingleInstance]
internal class SystemUpdateCheckService : ISystemUpdateCheckService
{
    private readonly IServerInformationService serverInformationService;
    private readonly IUpdateServiceAgentFacade updateServiceAgentFacade;
    private readonly ICacheService cacheService;

    public SystemUpdateCheckService(IServerInformationService serverInformationService,
                                    IUpdateServiceAgentFacade updateServiceAgentFacade,
                                    ICacheService cacheService,
                                    IEventMessenger eventMessenger)
    {
        this.serverInformationService = serverInformationService;
        this.updateServiceAgentFacade = updateServiceAgentFacade;
        this.cacheService = cacheService;

        // Every update status change message starts a full re-check pass.
        eventMessenger.Subscribe<UpdateStatusChangedEventArgs>(OnUpdateStatusChanged);
    }

    /// <summary>
    /// Raised after every pass, whether or not an update was found; handlers must read
    /// UpdateAvailable to learn the outcome.
    /// </summary>
    public event EventHandler<NewPribeVoVersionEventArgs> SystemUpdateAvailable;

    public bool UpdateAvailable { get; private set; }

    public async Task CheckForUpdatesIfPossibleAsync(CancellationToken ct)
    {
        // Resetting first means a pass with no connected, permitted server, or an empty server
        // list, leaves the flag false.
        UpdateAvailable = false;

        foreach (var serverId in serverInformationService.GetAllServerIds())
        {
            if (serverInformationService.IsConnected(serverId) && HasPermission(serverId))
            {
                UpdateAvailable = await CheckForUpdatesAsync(serverId, ct);

                if (UpdateAvailable)
                {
                    // Remaining servers are not queried once one server reports an update.
                    break;
                }
            }
        }

        // Raised even when the flag is false, so listeners can clear an indicator they showed
        // earlier.
        RaiseSystemUpdateAvailableEvent();
    }

    /// <summary>
    /// A server with no cached permission data is treated as lacking permission.
    /// </summary>
    private bool HasPermission(ServerId serverId)
    {
        var userPermissionCache = cacheService.TryGetCache<IUserPermissionCache>(serverId);
        if (userPermissionCache is null || !userPermissionCache.Permissions.CanManageSystem)
        {
            Log.Debug("Not enough permission to check for new program versions.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only CommunicationException is swallowed and read as no update; any other exception,
    /// including cancellation, propagates out of the whole pass before the event is raised.
    /// </summary>
    private async Task<bool> CheckForUpdatesAsync(ServerId serverId, CancellationToken ct)
    {
        UpdateServiceAgentDto updateCheckResult;

        try
        {
            updateCheckResult = await updateServiceAgentFacade.GetUpdateVersionAsync(serverId, ct);
        }
        catch (CommunicationException ce)
        {
            Log.Warn("Failed to check new version: {0}", ce);
            return false;
        }

        // Any non-null NewUpdateVersion counts as an update; the version itself is not compared
        // here.
        return updateCheckResult.NewUpdateVersion != null;
    }

    private void OnUpdateStatusChanged(UpdateStatusChangedEventArgs e)
    {
        // Started without waiting and with no cancellation; CrashOnFaulted handles a faulted pass
        // instead of the handler.
        CheckForUpdatesIfPossibleAsync(CancellationToken.None).CrashOnFaulted();
    }

    private void RaiseSystemUpdateAvailableEvent()
    {
        SystemUpdateAvailable?.Invoke(this, new NewPribeVoVersionEventArgs());
    }
}
