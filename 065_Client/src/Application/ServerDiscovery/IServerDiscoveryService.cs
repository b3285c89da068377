using Telvonex.Core;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Application.ServerDiscovery
{
    /// <summary>
    /// Finds servers on the local network.
    /// </summary>
    public interface IServerDiscoveryService
    {
        /// <summary>
        /// Each server is reported through the partial result as soon as it is found.
        /// </summary>
        Task DiscoverNewServersAsync(IResults<DiscoveredServer> partialResult, CancellationToken ct);

        /// <summary>
        /// Starts listening for mDNS announcements in the background.
        /// </summary>
        void StartMdns();
    }
}
