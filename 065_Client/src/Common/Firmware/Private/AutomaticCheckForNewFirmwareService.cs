/*
 * Watches server add and remove events. When servers are added, it pushes the existing firmware
 * cache to them, or, if the cache has never been filled, refreshes it when one of the new servers
 * allows system management and has automatic update checks. Added server ids gather in a shared
 * list locked on itself. Each add event starts a background task that runs the work through a
 * TaskThrottler created with 1, and each run takes every id queued so far. One lazily created
 * CancellationTokenSource is cancelled by Stop or when the last server goes away. Start must be
 * called to subscribe; Stop unsubscribes and cancels.
 */
namespace Client.Common.Firmware.Private;

using System.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

[SingleInstance]
public class AutomaticCheckForNewFirmwareService : IAutomaticCheckForNewFirmwareService
{
    private readonly ICacheService cacheService;
    private readonly IFirmwareCacheService firmwareCacheService;
    private readonly IFirmwareSettingsFacade firmwareSettingsFacade;
    private readonly IServerInformationService serverInformationService;
    private readonly TaskThrottler taskThrottler = new(1);
    /// <summary>
    /// Ids waiting for a run; each run takes and clears them under the list's own lock.
    /// </summary>
    private readonly List<ServerId> servers = [];
    private readonly object ctsLock = new();
    /// <summary>
    /// Null until the first add event, and reset to null by Cancel.
    /// </summary>
    private CancellationTokenSource cts;

    public AutomaticCheckForNewFirmwareService(ICacheService cacheService, IFirmwareCacheService firmwareCacheService, IFirmwareSettingsFacade firmwareSettingsFacade, IServerInformationService serverInformationService)
    {
        this.cacheService = cacheService;
        this.firmwareCacheService = firmwareCacheService;
        this.firmwareSettingsFacade = firmwareSettingsFacade;
        this.serverInformationService = serverInformationService;
    }

    public void Start()
    {
        this.serverInformationService.ServerAdded += this.HandleServerAdded;
        this.serverInformationService.ServerRemoved += this.HandleServerRemoved;
    }

    public void Stop()
    {
        this.serverInformationService.ServerAdded -= this.HandleServerAdded;
        this.serverInformationService.ServerRemoved -= this.HandleServerRemoved;
        this.Cancel();
    }

    protected async Task HandleServerAddedAsync(ServersChangedEventArgs args, CancellationToken ct)
    {
        lock (this.servers)
        {
            // Queued before the throttled run, so a waiting run may find its ids already taken by
            // an earlier run and return early.
            this.servers.AddRange(args.ServerIds);
        }

        await this.taskThrottler.Run(() => this.TryRefreshCacheAsync(ct), ct);
    }

    private async Task<bool?> TryGetShouldRefreshCacheAsync(IEnumerable<ServerId> serverIds, CancellationToken ct)
    {
        try
        {
            if (ct.IsCancellationRequested)
            {
                return null;
            }

            // Servers with no permission cache, or without CanManageSystem, are skipped.
            var manageableServers = serverIds.Where(s => this.cacheService.TryGetCache<IUserPermissionCache>(s)?.Permissions.CanManageSystem ?? false).ToList();
            if (!manageableServers.Any())
            {
                return null;
            }

            var firmwareSettings = await this.firmwareSettingsFacade.GetFirmwareSettingsAsync(manageableServers.Select(s => new ServerIdDto(s)).ToList(), ct)
                .WhereCompleted();

            // Null settings give null; otherwise true if any server uses Automatic.
            return firmwareSettings?.Any(s => s.CheckForUpdatesInterval is CheckForUpdatesIntervalDto.Automatic);
        }
        catch (OperationCanceledException)
        {
            return null;
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn("Unable to fetch firmware settings");
            return null;
        }
    }

    private async Task TryRefreshCacheAsync(CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            return;
        }

        // Once the cache has a LastModified value, new servers only receive pushes and no refresh
        // happens.
        if (this.firmwareCacheService.LastModified.HasValue)
        {
            await this.PushCacheToServersAsync(ct);
            return;
        }

        IReadOnlyList<ServerId> serverIds;
        lock (this.servers)
        {
            // Snapshot and clear under the lock, so ids added meanwhile wait for the next run.
            serverIds = this.servers.ToList();
            this.servers.Clear();
        }

        if (!serverIds.Any())
        {
            return;
        }

        var shouldRefreshCache = await this.TryGetShouldRefreshCacheAsync(serverIds, ct);
        // Null and false both skip the refresh; the ids taken above are dropped, not re-queued.
        if (!shouldRefreshCache.GetValueOrDefault())
        {
            return;
        }

        // Also drops ids that arrived while the settings were being fetched.
        lock (this.servers)
        {
            this.servers.Clear();
        }

        // Cancellation ends the refresh silently; other non-fatal errors are only logged.
        try
        {
            await this.firmwareCacheService.RefreshAsync(false, ct);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn("Failed to fetch firmware infos: {0}", e.Message);
        }
    }

    private async Task PushCacheToServersAsync(CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            return;
        }

        IReadOnlyList<ServerId> serverIds;
        lock (this.servers)
        {
            serverIds = this.servers.ToList();
            this.servers.Clear();
        }

        if (!serverIds.Any())
        {
            return;
        }

        try
        {
            await this.firmwareCacheService.PushCacheAsync(serverIds, ct);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn("Failed to push firmware infos to servers {0}, {1}", string.Join(";", serverIds), e.Message);
        }
    }

    private void Cancel()
    {
        lock (this.ctsLock)
        {
            // Nulling the source after disposal makes the next add event create a fresh one, so
            // later work does not start out cancelled.
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = null;
        }
    }

    private CancellationToken GetCancellationToken()
    {
        lock (this.ctsLock)
        {
            // Every add event until the next Cancel shares this token.
            return (this.cts ??= new CancellationTokenSource()).Token;
        }
    }

    private void HandleServerAdded(object sender, ServersChangedEventArgs args)
    {
        // Runs in the background; the token is fetched inside the task, when it starts.
        Task.Run(async () => await this.HandleServerAddedAsync(args, this.GetCancellationToken())).CrashOnFaulted();
    }

    private void HandleServerRemoved(object sender, ServersChangedEventArgs e)
    {
        // With no server left, the queue is cleared and running work is cancelled.
        if (!this.serverInformationService.HasAnyServer)
        {
            lock (this.servers)
            {
                this.servers.Clear();
            }

            this.Cancel();

            return;
        }

        lock (this.servers)
        {
            // Otherwise only the removed ids leave the queue; a run already in progress keeps its
            // snapshot.
            foreach (var id in e.ServerIds)
            {
                this.servers.Remove(id);
            }
        }
    }
}
