/*
 * Shares one mDNS receiver among concurrent discovery sessions and keeps an in-memory record of
 * servers heard, keyed by the ServerId GUID. Each DiscoverNewServersAsync call registers its
 * result sink, expires stale entries, replays the remaining ones, starts mDNS if it is the first
 * session and then waits until cancelled. On exit it unregisters the sink and stops mDNS when the
 * last session ends. Announcements go into the external cache and the dictionary, and only new or
 * changed servers are posted. Entries not refreshed within five minutes are removed and posted as
 * Leave.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Time;

namespace Client.Application.ServerDiscovery.Private;

[SingleInstance]
internal class ServerDiscoveryService : IServerDiscoveryService
{
    private static readonly TimeSpan MaxCacheTime = TimeSpan.FromMinutes(5);
    private readonly IDictionary<Guid, DiscoveredServer> discoveredServers;
    private readonly IDiscoveredServersCache discoveredServersCache;
    private readonly IMdnsReceiver mdnsReceiver;
    private readonly object syncRoot = new();
    private readonly ITimeSource timeSource;
    private readonly IList<IResults<DiscoveredServer>> partialResultList;
    private int activeSessionCount;

    public ServerDiscoveryService(ITimeSource timeSource, IDiscoveredServersCache discoveredServersCache, IMdnsReceiver mdnsReceiver)
    {
        this.timeSource = timeSource;
        this.discoveredServersCache = discoveredServersCache;
        this.mdnsReceiver = mdnsReceiver;
        partialResultList = new List<IResults<DiscoveredServer>>();
        discoveredServers = new Dictionary<Guid, DiscoveredServer>();
    }

    public async Task DiscoverNewServersAsync(IResults<DiscoveredServer> partialResult, CancellationToken ct)
    {
        Parameter.RequiresNotNull(partialResult, nameof(partialResult));

        await Log.Context(async () =>
        {
            Log.Debug("Starting server discovery.");

            lock (syncRoot)
            {
                partialResultList.Add(partialResult);
            }

            CleanupCache();

            IList<DiscoveredServer> cachedServerList;
            lock (syncRoot)
            {
                cachedServerList = new List<DiscoveredServer>(discoveredServers.Values);
            }

            // Replays go to every registered sink, not only the new one, so running sessions may
            // receive the same server again.
            foreach (var discoveredServer in cachedServerList) NotifyServerChanged(discoveredServer);

            lock (syncRoot)
            {
                // Session counting means the receiver is started once for the first session and
                // the handler is not attached twice.
                if (activeSessionCount == 0) StartMdns();
                activeSessionCount++;
            }

            try
            {
                // A delay of -1 milliseconds waits indefinitely until ct is cancelled; the
                // cancellation exception is caught so the method completes normally.
                await Task.Delay(TimeSpan.FromMilliseconds(-1), ct);
            }
            catch (OperationCanceledException)
            {
                Log.Info("Stopping server discovery.");
            }
            finally
            {
                // Done in finally so the last session always detaches the handler, even if the wait
                // ends with an exception.
                lock (syncRoot)
                {
                    partialResultList.Remove(partialResult);
                    activeSessionCount--;
                    if (activeSessionCount == 0) StopMdns();
                }

                Log.Info("Finished server discovery.");
            }
        });
    }

    public void StartMdns()
    {
        mdnsReceiver.ServerDiscovered += HandleServerDiscovered;
        mdnsReceiver.Start();
    }

    private void StopMdns()
    {
        mdnsReceiver.ServerDiscovered -= HandleServerDiscovered;
        mdnsReceiver.Stop();
    }

    private void HandleServerDiscovered(object sender, DiscoveredServerEventArgs e)
    {
        discoveredServersCache.Add(e.DiscoveredServer);
        CleanupCache();
        // The external cache receives every announcement, but sessions are notified only when
        // AddOrUpdateServerCache reports a new or changed entry.
        if (AddOrUpdateServerCache(e.DiscoveredServer)) NotifyServerChanged(e.DiscoveredServer);
    }

    private bool AddOrUpdateServerCache(DiscoveredServer discoveredServer)
    {
        bool updated;
        var guidKey = (Guid)discoveredServer.ServerId;

        lock (syncRoot)
        {
            if (discoveredServers.TryGetValue(guidKey, out var currentServer))
                updated = discoveredServer != currentServer;
            else
                updated = true;

            if (updated) discoveredServers[guidKey] = discoveredServer;

            // The cached time is refreshed even when nothing changed, which keeps a repeatedly
            // announced server from expiring.
            UpdateCachedTime(guidKey);
        }

        return updated;
    }

    private bool RemoveServerFromCache(DiscoveredServer discoveredServer)
    {
        lock (syncRoot)
        {
            return discoveredServers.Remove((Guid)discoveredServer.ServerId);
        }
    }

    private void UpdateCachedTime(Guid serverId)
    {
        lock (syncRoot)
        {
            if (discoveredServers.TryGetValue(serverId, out var server))
                discoveredServers[serverId] = server.With(default, timeSource.UtcNow);
        }
    }

    private void CleanupCache()
    {
        IList<DiscoveredServer> removedDiscoveredServers = new List<DiscoveredServer>();

        lock (syncRoot)
        {
            foreach (var discoveredServer in new List<DiscoveredServer>(discoveredServers.Values))
                if (timeSource.UtcNow - discoveredServer.CachedTime > MaxCacheTime)
                {
                    removedDiscoveredServers.Add(discoveredServer.With(NotificationType.Leave));
                    discoveredServers.Remove((Guid)discoveredServer.ServerId);
                }
        }

        foreach (var discoveredServer in removedDiscoveredServers) NotifyServerChanged(discoveredServer);
    }

    private void NotifyServerChanged(DiscoveredServer discoveredServer)
    {
        IList<IResults<DiscoveredServer>> results;

        lock (syncRoot)
        {
            // The sink list is copied so Post runs without holding the lock, and sessions can
            // register or unregister meanwhile.
            results = new List<IResults<DiscoveredServer>>(partialResultList);
        }

        foreach (var result in results) result.Post(discoveredServer);
    }
}
