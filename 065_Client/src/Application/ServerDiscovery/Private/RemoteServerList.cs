/*
 * Keeps two observable server lists for the UI: DiscoveredServers, filled from network discovery
 * and remote-access v2 queries, and RemoteServers, which starts from recent connections and
 * receives the same merges. StartServerDiscovery resets state and runs a discovery session. Each
 * notification from that session either removes a server on Leave or is resolved and merged
 * through HandleDiscoveredServerAsync. StopServerDiscoveryAsync cancels the session and waits for
 * it to return, so it needs a prior StartServerDiscovery. AddOrUpdateServerCollection matches
 * remote-access v2 entries by InventoryId and others by ServerId or address, updating matches in
 * place. serverFilter, which always includes the protocol-version check, gates every incoming
 * server.
 */
using System.Collections.ObjectModel;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Common.RemoteAccessV2;
using Client.Configuration.Application.ServerLists;
using Client.Configuration.Application.Settings.Servers;
using WindowsClientApi.Common.Versions;
using CA.Core.FeatureToggling;
using Telvonex.Net.Dns;
using Client.Common.SecureRemoteAccessV2.Private;

namespace Client.Application.ServerDiscovery.Private;

internal class RemoteServerList : IRemoteServerList
{
    private const string LocalhostString = "localhost";
    private readonly IServerDiscoveryService serverDiscoveryService;
    private readonly IServerListService serverListService;
    private readonly IRemoteAccessV2Service remoteAccessV2Service;
    private readonly IDevelopmentFeatures developmentFeatures;
    private readonly IDnsService dnsService;
    /// <summary>
    /// Replaced on every StartServerDiscovery, so StopServerDiscoveryAsync cancels only the latest
    /// session.
    /// </summary>
    private CancellationTokenSource serverDiscoveryCts;
    /// <summary>
    /// Completed once DiscoverNewServersAsync has returned, which lets StopServerDiscoveryAsync
    /// wait for the session to finish rather than just request cancellation.
    /// </summary>
    private TaskCompletionSource<bool> serverDiscoveryTcs;
    private readonly object syncRootRemoteServers = new();
    private readonly object syncRootDiscoveredServers = new();
    /// <summary>
    /// The discovered server whose view model reports IsUsingLocalServer; remote-access v2 entries
    /// with its InventoryId are suppressed while it is set.
    /// </summary>
    private DiscoveredServer localServer;
    private readonly Func<RemoteServerViewModel, bool> supportedVersionsFilter;
    /// <summary>
    /// Starts as the version filter alone and is replaced by SetServerFilter.
    /// </summary>
    private Func<RemoteServerViewModel, bool> serverFilter;

    public RemoteServerList(
        IServerDiscoveryService serverDiscoveryService,
        IServerListService serverListService,
        IRemoteAccessV2Service remoteAccessV2Service,
        IDevelopmentFeatures developmentFeatures,
        IDnsService dnsService)
    {
        this.serverDiscoveryService = serverDiscoveryService;
        this.serverListService = serverListService;
        this.remoteAccessV2Service = remoteAccessV2Service;
        this.developmentFeatures = developmentFeatures;
        this.dnsService = dnsService;
        DiscoveredServers = new ObservableCollection<RemoteServerViewModel>();
        RemoteServers = new ObservableCollection<RemoteServerViewModel>();

        // Only protocol versions at or above OldestCompatibleProtocol pass. Every custom filter is
        // combined with this one.
        supportedVersionsFilter = server => server.ProtocolVersion >= AcsVersions.OldestCompatibleProtocol;
        serverFilter = supportedVersionsFilter;
    }

    public ObservableCollection<RemoteServerViewModel> RemoteServers { get; }

    public ObservableCollection<RemoteServerViewModel> DiscoveredServers { get; }

    public void StartServerDiscovery()
    {
        // The list is cleared and localServer reset before the session starts, so servers the
        // discovery service replays from its cache are merged into an empty list.
        serverDiscoveryCts = new CancellationTokenSource();
        serverDiscoveryTcs = new TaskCompletionSource<bool>();
        DiscoveredServers.Clear();
        localServer = null;
        // Runs without being awaited; CrashOnFaulted handles a faulted task, and completion is
        // signalled through serverDiscoveryTcs.
        UpdateCollectionsFromServerDiscoveryAsync(serverDiscoveryCts.Token).CrashOnFaulted();
    }

    public async Task StopServerDiscoveryAsync()
    {
        // Cancelling ends the session's indefinite wait; awaiting the completion source then
        // returns only after TrySetResult has run.
        await serverDiscoveryCts.CancelAsync();
        await serverDiscoveryTcs.Task;
    }

    public void SetServerFilter(Func<RemoteServerViewModel, bool> customFilter)
    {
        // The new filter is combined with supportedVersionsFilter, not with a previous custom
        // filter, so each call replaces the earlier custom one. Entries already in the collections
        // are not re-filtered.
        serverFilter = server => customFilter(server) && supportedVersionsFilter(server);
    }

    public void InitializeRemoteServerList()
    {
        lock (syncRootRemoteServers)
        {
            // Recent connections are built with isDiscoveredServer: false, so later merges keep
            // their own hostname and port, and a Leave with the same ServerId does not remove them.
            var recentConnectionServerList = serverListService.RecentConnectionsList
                .Select(server => new RemoteServerViewModel(server, isDiscoveredServer: false))
                .Where(server => !server.ServerData.IsUsingLocalServer)
                .Where(server => !string.IsNullOrEmpty(server.Name))
                .Where(server => serverFilter(server))
                .ToList();

            // Clearing also drops discovered and remote-access v2 entries merged earlier; they
            // return only when merged again.
            RemoteServers.Clear();

            foreach (var item in recentConnectionServerList)
            {
                RemoteServers.Add(item);
            }
        }
    }

    public async Task<RemoteAccessResult> GetRemoteAccessV2ServersAsync(CancellationToken ct)
    {
        var serversRemote = await remoteAccessV2Service.GetServerListAsync();

        // An empty list leaves both collections untouched; otherwise Ok is returned even if the
        // filter rejects every server.
        if (!serversRemote.Any())
        {
            return RemoteAccessResult.NoServersFound;
        }

        foreach (var newServer in serversRemote)
        {
            if (!serverFilter(newServer))
            {
                continue;
            }

            // The same view model instance goes to both merges, so when both add it the two
            // collections share one object.
            AddOrUpdateDiscoveredServers(newServer);
            AddOrUpdateRemoteServers(newServer);
        }

        return RemoteAccessResult.Ok;
    }

    private void AddOrUpdateRemoteServers(RemoteServerViewModel newServer)
    {
        lock (syncRootRemoteServers)
        {
            AddOrUpdateServerCollection(RemoteServers, newServer);
        }
    }

    private void AddOrUpdateDiscoveredServers(RemoteServerViewModel newServer)
    {
        lock (syncRootDiscoveredServers)
        {
            AddOrUpdateServerCollection(DiscoveredServers, newServer);
        }
    }

    private void AddOrUpdateServerCollection(ObservableCollection<RemoteServerViewModel> serverCollection,
        RemoteServerViewModel newServer)
    {
        // A remote-access v2 server is skipped entirely when a local discovery of the same
        // inventory is already known.
        if (IsDiscoveredServerPreferredInsteadOfRemoteAccessV2(newServer))
        {
            return;
        }

        if (newServer.IsRemoteAccessV2Server)
        {
            // Remote-access v2 entries are matched only against other v2 entries by InventoryId;
            // every match is updated and the new one is added only when none exists.
            var existingServerWithSameInventoryId = serverCollection
                .Where(server => server.ServerData.IsRemoteAccessV2Server &&
                                 server.ServerData.InventoryId == newServer.ServerData.InventoryId)
                .ToList();

            if (existingServerWithSameInventoryId.Count == 0)
            {
                serverCollection.Add(newServer);
                return;
            }

            foreach (var serverWithSameInventoryId in existingServerWithSameInventoryId)
            {
                UpdateServer(serverWithSameInventoryId, newServer);
            }

            return;
        }

        // Non-v2 entries are matched by ServerId and by AddressAndPort separately, so an entry
        // matching both is updated twice.
        var existingServerWithSameId = serverCollection
            .Where(server => server.ServerData.ServerId == newServer.ServerData.ServerId)
            .ToList();

        var existingServerWithSameAddress = serverCollection
            .Where(server => server.ServerData.AddressAndPort == newServer.ServerData.AddressAndPort)
            .ToList();

        if (!existingServerWithSameId.Any() && !existingServerWithSameAddress.Any())
        {
            serverCollection.Add(newServer);
            return;
        }

        foreach (var serverWithSameId in existingServerWithSameId)
        {
            UpdateServer(serverWithSameId, newServer);

            // UpdateServer ran first, but for a host-name entry it left Address unchanged, so this
            // comparison still sees the old host name.
            var oldServerHasNonIpAddress = !CanUpdateAddress(serverWithSameId.ServerData, serverWithSameId.IsDiscoveredServer) &&
                                           serverWithSameId.ServerData.Address != newServer.ServerData.Address;
            // Example: a recent connection with ServerId X and port 5000 meets a discovered X on
            // port 6000. CanUpdatePort is false, the old entry keeps 5000, and the discovered
            // server is added as a second entry unless CanAddServer finds X on port 6000 at an IP
            // or localhost address.
            if (!CanUpdatePort(serverWithSameId, newServer) || oldServerHasNonIpAddress)
            {
                if (CanAddServer(serverCollection, newServer))
                {
                    serverCollection.Add(newServer);
                }
            }
        }

        foreach (var serverWithSameAddress in existingServerWithSameAddress)
        {
            UpdateServer(serverWithSameAddress, newServer);
        }
    }

    /// <summary>
    /// True only when the dev flag is off, the new server is remote-access v2, and either a non-v2
    /// discovered entry or localServer has the same InventoryId.
    /// </summary>
    private bool IsDiscoveredServerPreferredInsteadOfRemoteAccessV2(RemoteServerViewModel newServer)
    {
        if (developmentFeatures.SRAv2EnableLocal)
        {
            return false;
        }

        if (!newServer.ServerData.IsRemoteAccessV2Server)
        {
            return false;
        }

        if (DiscoveredServers.Any(server =>
                server.IsDiscoveredServer &&
                !server.ServerData.IsRemoteAccessV2Server &&
                server.ServerData.InventoryId == newServer.ServerData.InventoryId))
        {
            Log.Debug($"Ignoring local discovered Telvonex Secure Remote Access v2 {newServer.ServerData.InventoryId}");
            return true;
        }

        if (localServer is not null && localServer.InventoryId == newServer.ServerData.InventoryId)
        {
            Log.Debug($"Ignoring local host Telvonex Secure Remote Access v2 {newServer.ServerData.InventoryId}");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only entries with an IP or localhost address block an add; a host-name entry with the same
    /// ServerId and port does not.
    /// </summary>
    private static bool CanAddServer(IEnumerable<RemoteServerViewModel> serverCollection,
        RemoteServerViewModel serverToAdd)
    {
        return !serverCollection.Any(server =>
            server.ServerData.ServerId == serverToAdd.ServerData.ServerId &&
            server.ServerData.Port == serverToAdd.ServerData.Port &&
            (server.ServerData.IsValidIpAddress
             || server.ServerData.Address == LocalhostString));
    }

    /// <summary>
    /// Display fields are copied unconditionally; only address and port are guarded.
    /// </summary>
    private static void UpdateServer(RemoteServerViewModel oldServer, RemoteServerViewModel newServer)
    {
        var canUpdatePort = CanUpdatePort(oldServer, newServer);
        UpdateServerData(oldServer.ServerData, newServer.ServerData, canUpdatePort, oldServer.IsDiscoveredServer);
        oldServer.Name = newServer.Name;
        oldServer.IsActive = newServer.IsActive;
        oldServer.IsEnabled = newServer.IsEnabled;
        oldServer.ToolTip = newServer.ToolTip;
        oldServer.MultiVersionClientToolTip = newServer.MultiVersionClientToolTip;
    }

    /// <summary>
    /// Example: a recent connection fixed at port 5000 offered port 6000 gives false, because it is
    /// neither discovered nor v2, its port is not null and the ports differ.
    /// </summary>
    private static bool CanUpdatePort(RemoteServerViewModel oldServer, RemoteServerViewModel newServer)
    {
        return oldServer.IsDiscoveredServer ||
               oldServer.ServerData.IsRemoteAccessV2Server ||
               oldServer.ServerData.Port == null ||
               oldServer.ServerData.Port == newServer.ServerData.Port;
    }

    /// <summary>
    /// A host-name address on a non-discovered, non-v2 entry is kept, so user-entered names survive
    /// merges.
    /// </summary>
    private static bool CanUpdateAddress(ServerData oldServerData, bool isDiscoveredServer)
    {
        return isDiscoveredServer ||
               oldServerData.IsValidIpAddress ||
               oldServerData.Address == LocalhostString ||
               oldServerData.IsRemoteAccessV2Server;
    }

    private static void UpdateServerData(ServerData oldServerData, ServerData newServerData, bool canUpdatePort,
        bool isDiscoveredServer)
    {
        if (CanUpdateAddress(oldServerData, isDiscoveredServer))
        {
            oldServerData.Address = newServerData.Address;
        }

        if (canUpdatePort)
        {
            oldServerData.Port = newServerData.Port;
        }

        oldServerData.Name = newServerData.Name;
        // ServerId and InventoryId are overwritten too, so an entry matched only by address takes
        // on the new server's identity.
        oldServerData.ServerId = newServerData.ServerId;
        oldServerData.InventoryId = newServerData.InventoryId;
    }

    private async Task UpdateCollectionsFromServerDiscoveryAsync(CancellationToken ct)
    {
        // The existing index is looked up without a lock; Leave removes the server from
        // DiscoveredServers and its discovered copy from RemoteServers.
        var partialResult = new Results<DiscoveredServer>(discoveredServer =>
        {
            var existingServerIndex = DiscoveredServers.IndexOf(server => server.ServerData.ServerId == discoveredServer.ServerId);

            if (discoveredServer.NotificationType == NotificationType.Leave)
            {
                if (existingServerIndex != -1)
                {
                    DiscoveredServers.RemoveAt(existingServerIndex);
                }

                TryRemoveDiscoveredServersFromRemoteServers(discoveredServer.ServerId);
            }
            else
            {
                // Each join or update is handled without awaiting, so several DNS lookups may be
                // in flight and complete in any order.
                HandleDiscoveredServerAsync(discoveredServer, existingServerIndex, ct).CrashOnFaulted();
            }
        });

        await serverDiscoveryService.DiscoverNewServersAsync(partialResult, ct);
        // Reached only after the discovery call returns, which happens once ct is cancelled.
        serverDiscoveryTcs.TrySetResult(true);
    }

    private async Task HandleDiscoveredServerAsync(DiscoveredServer discoveredServer, int index, CancellationToken ct)
    {
        // When the server name resolves to external addresses, a copy built by With from the
        // server name is shown instead of the record as received.
        var ipAddresses = await dnsService.TryGetExternalIpAddressesAsync(discoveredServer.ServerName, ct);

        var serverToShow = discoveredServer;

        if (ipAddresses.Any())
        {
            serverToShow = discoveredServer.With(default, default, discoveredServer.ServerName);
        }

        var discoveredServerViewModel = RemoteServerViewModel.CreateFromDiscoveredServer(serverToShow);

        // The local host server is remembered and never listed; any remote-access v2 entries for
        // its inventory are removed.
        if (discoveredServerViewModel.ServerData.IsUsingLocalServer)
        {
            localServer = discoveredServer;
            TryRemoveRemoteAccessV2ServerFromRemoteServers(discoveredServer.InventoryId);
            return;
        }

        if (!serverFilter(discoveredServerViewModel))
        {
            lock (syncRootDiscoveredServers)
            {
                // The index is looked up again under the lock because the collection may have
                // changed during the DNS await.
                var currentIndex = DiscoveredServers.IndexOf(server => server.ServerData.ServerId == discoveredServer.ServerId);

                if (currentIndex != -1)
                {
                    DiscoveredServers.RemoveAt(currentIndex);
                }
            }

            TryRemoveDiscoveredServersFromRemoteServers(discoveredServer.ServerId);
            return;
        }

        // Remote-access v2 entries for the same inventory are dropped before merging, so local
        // discovery wins over remote access.
        TryRemoveRemoteAccessV2ServerFromRemoteServers(discoveredServer.InventoryId);
        AddOrUpdateDiscoveredServers(discoveredServerViewModel);
        AddOrUpdateRemoteServers(discoveredServerViewModel);
    }

    private void TryRemoveDiscoveredServersFromRemoteServers(ServerId serverIdToRemove)
    {
        lock (syncRootRemoteServers)
        {
            // Only the first entry with that ServerId is checked, and it is removed only if it
            // came from discovery, so a recent connection with the same ServerId stays.
            var existingServerIndex = RemoteServers.IndexOf(server => server.ServerData.ServerId == serverIdToRemove);

            if (existingServerIndex != -1 && RemoteServers[existingServerIndex].IsDiscoveredServer)
            {
                RemoteServers.RemoveAt(existingServerIndex);
            }
        }
    }

    private void TryRemoveRemoteAccessV2ServerFromRemoteServers(InventoryId inventoryIdToRemove)
    {
        lock (syncRootRemoteServers)
        {
            // With the dev flag on, v2 and locally discovered entries are kept side by side.
            if (developmentFeatures.SRAv2EnableLocal)
            {
                return;
            }

            // The matches are copied with ToList so the collection can be modified while removing
            // them.
            foreach (var remoteAccessV2Server in RemoteServers
                         .Where(server => server.ServerData.InventoryId == inventoryIdToRemove &&
                                          server.ServerData.IsRemoteAccessV2Server).ToList())
            {
                RemoteServers.Remove(remoteAccessV2Server);
            }
        }
    }
}
