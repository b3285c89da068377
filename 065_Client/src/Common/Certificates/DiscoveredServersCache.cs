/*
 * Collects discovered servers in a concurrent set marked SingleInstance. Add rejects null and
 * quietly drops entries the set already holds. DiscoveredServers returns a new list copy each
 * time, and this class never removes entries.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using CA.Core.Collections;
using Client.Application.ServerDiscovery;
using System.Collections.Generic;
using System.Linq;

namespace Client.Common.Certificates
{
    [SingleInstance]
    internal class DiscoveredServersCache : IDiscoveredServersCache
    {
        private readonly ConcurrentSet<DiscoveredServer> discoveredServers = new ConcurrentSet<DiscoveredServer>();

        public IReadOnlyList<DiscoveredServer> DiscoveredServers  => discoveredServers.ToList();

        public void Add(DiscoveredServer discoveredServer)
        {
            Parameter.RequiresNotNull(discoveredServer, nameof(discoveredServer));
            discoveredServers.TryAdd(discoveredServer);
        }
    }
}
