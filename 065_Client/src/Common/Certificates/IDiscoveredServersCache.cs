/*
 * Contract to read the discovered servers as a list and add one.
 */
using Client.Application.ServerDiscovery;
using System.Collections.Generic;

namespace Client.Common.Certificates
{
    public interface IDiscoveredServersCache
    {
        IReadOnlyList<DiscoveredServer> DiscoveredServers { get; }
        void Add(DiscoveredServer discoveredServer);
    }
}
