using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Contracts;
using Client.Configuration.Application.ServerLists;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Client.Common.Certificates
{
    internal class ServerNameLookupService : IServerNameLookupService
    {
        private readonly IServerListService serverListService;
        private readonly IDiscoveredServersCache discoveredServersCache;

        public ServerNameLookupService(IServerListService serverListService, IDiscoveredServersCache discoveredServersCache)
        {
            this.serverListService = serverListService;
            this.discoveredServersCache = discoveredServersCache;
        }

        /// <summary>
        /// Returns true only when exactly one distinct name matches the host. If discovery finds
        /// several names, the server lists are not consulted and the lookup fails.
        /// </summary>
        public bool TryGetDistinctServerName(DnsEndPoint dnsEndPoint, out string serverName)
        {
            /*
             * We will first check the list of discovered servers which was updates as "Try connect" was clicked. 
             * We do this because the servers are more up to date in this list.
             * Servers can be deleted, renamed and change IP address without us knowing til "Try connect" is run.
             */
            Parameter.RequiresNotNull(dnsEndPoint, nameof(dnsEndPoint));
            // Discovered names are not de-duplicated, so the same name discovered twice counts as
            // ambiguous.
            var discoveredServerNames = FindServerNamesFromDiscoveredCache(dnsEndPoint);
            serverName = null;
            if (discoveredServerNames.Count == 1)
            {
                serverName = discoveredServerNames.Single();
                return true;
            }

            if (discoveredServerNames.Count > 1)
            {
                return false;
            }

            /*
             * If the server in question is not in the list of discovered servers, then we check the Recent connections and ServerLists
             */
            var serverListServerNames = FindServerNamesFromServerLists(dnsEndPoint);
            if (serverListServerNames.Count == 1)
            {
                serverName = serverListServerNames.Single();
                return true;
            }

            return false;
        }

        private IList<string> FindServerNamesFromServerLists(DnsEndPoint dnsEndPoint)
        {
            // Names from saved server lists and recent connections are merged and de-duplicated,
            // so a server saved in both places still yields one name.
            return serverListService.ServerListCollection.SelectMany(x => x)
                .Concat(serverListService.RecentConnectionsList)
                .Where(IpAddressMatchesHost(dnsEndPoint))
                .Select(serverData => serverData.Name)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Matches on host only; the port of the endpoint is ignored.
        /// </summary>
        private IList<string> FindServerNamesFromDiscoveredCache(DnsEndPoint dnsEndPoint)
        {
            return discoveredServersCache.DiscoveredServers
                .Where(discoveredServer => discoveredServer.Address == dnsEndPoint.Host)
                .Select(discoveredServer => discoveredServer.ServerName)
                .ToList();
        }

        // Used for both Recent connections list and Server lists
        private static Func<Client.Configuration.Application.Settings.Servers.ServerData, bool> IpAddressMatchesHost(DnsEndPoint dnsEndPoint)
        {
            // Takes the text before the first colon as the host, so an IPv6 address containing
            // colons will not match.
            return x => x.AddressAndPort.Split(':')[0] == dnsEndPoint.Host;
        }
    }
}
