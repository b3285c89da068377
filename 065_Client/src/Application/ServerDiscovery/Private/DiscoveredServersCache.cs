/*
 * Keeps the discovered servers in a set shared as a single instance, so one entry is held for each
 * group of equal DiscoveredServer values.
 */
namespace Client.Application.ServerDiscovery.Private;

using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using CA.Core.Collections;

internal class DiscoveredServerEventArgs : EventArgs
{
    public DiscoveredServerEventArgs(DiscoveredServer discoveredServer)
    {
        DiscoveredServer = discoveredServer;
    }

    public DiscoveredServer DiscoveredServer { get; private set; }
}

[SingleInstance]
internal class DiscoveredServersCache : IDiscoveredServersCache
{
    private readonly ConcurrentSet<DiscoveredServer> discoveredServers = new ConcurrentSet<DiscoveredServer>();

    /// <summary>
    /// ToList takes a snapshot, so servers added later do not show up in a list that was already
    /// returned.
    /// </summary>
    public IReadOnlyList<DiscoveredServer> DiscoveredServers => this.discoveredServers.ToList();

    public void Add(DiscoveredServer discoveredServer)
    {
        Parameter.RequiresNotNull(discoveredServer);
        this.discoveredServers.TryAdd(discoveredServer);
    }
}
