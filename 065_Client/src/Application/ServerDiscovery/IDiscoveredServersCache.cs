using System.Collections.Generic;

namespace Client.Application.ServerDiscovery
{
    /// <summary>
    /// Keeps the servers found by discovery.
    /// </summary>
    public interface IDiscoveredServersCache
    {
        IReadOnlyList<DiscoveredServer> DiscoveredServers { get; }

        /// <summary>
        /// Adds one found server to the list.
        /// </summary>
        void Add(DiscoveredServer discoveredServer);
    }
}
