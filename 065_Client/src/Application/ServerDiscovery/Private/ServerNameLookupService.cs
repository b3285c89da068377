/*
 * Finds a single display name for a host, first in the discovered-servers cache and then in the
 * configured server lists plus recent connections. A name is returned only when a source yields
 * exactly one. Two or more names in the discovery cache fail at once without consulting the lists,
 * while none falls through. The endpoint's port is ignored by both lookups.
 */
using System.Net;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Contracts;
using Client.Configuration.Application.ServerLists;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.ServerDiscovery.Private;

internal class ServerNameLookupService : IServerNameLookupService
{
    private readonly IServerListService serverListService;
    private readonly IDiscoveredServersCache discoveredServersCache;

    public ServerNameLookupService(
        IServerListService serverListService,
        IDiscoveredServersCache discoveredServersCache)
    {
        this.serverListService = serverListService;
        this.discoveredServersCache = discoveredServersCache;
    }

    public bool TryGetDistinctServerName(DnsEndPoint dnsEndPoint, out string serverName)
    {
        Parameter.RequiresNotNull(dnsEndPoint, nameof(dnsEndPoint));

        var serverNamesFromDiscoveredCache = FindServerNamesFromDiscoveredCache(dnsEndPoint);

        serverName = null;

        // The cache result is not de-duplicated, so the same name found twice counts as ambiguous.
        if (serverNamesFromDiscoveredCache.Count == 1)
        {
            serverName = serverNamesFromDiscoveredCache.Single();
            return true;
        }

        if (serverNamesFromDiscoveredCache.Count > 1)
        {
            return false;
        }

        var serverNamesFromServerLists = FindServerNamesFromServerLists(dnsEndPoint);

        if (serverNamesFromServerLists.Count == 1)
        {
            serverName = serverNamesFromServerLists.Single();
            return true;
        }

        return false;
    }

    private IList<string> FindServerNamesFromServerLists(DnsEndPoint dnsEndPoint)
    {
        // Names are de-duplicated here, so several list entries with one name still give a single
        // match.
        return serverListService.ServerListCollection.SelectMany(x => x)
            .Concat(serverListService.RecentConnectionsList)
            .Where(IpAddressMatchesHost(dnsEndPoint))
            .Select(serverData => serverData.Name)
            .Distinct()
            .ToList();
    }

    private IList<string> FindServerNamesFromDiscoveredCache(DnsEndPoint dnsEndPoint)
    {
        return discoveredServersCache.DiscoveredServers
            .Where(discoveredServer => discoveredServer.Address == dnsEndPoint.Host)
            .Select(discoveredServer => discoveredServer.ServerName)
            .ToList();
    }

    private static Func<ServerData, bool> IpAddressMatchesHost(DnsEndPoint dnsEndPoint)
    {
        return x => x.AddressAndPort.Split(':')[0] == dnsEndPoint.Host;
    }
}
