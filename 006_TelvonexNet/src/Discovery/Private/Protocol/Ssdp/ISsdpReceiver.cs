/*
 * SSDP discovery protocol that adds a cancellable form of the announcement request.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Net.Discovery.Private.Protocol.Ssdp
{
    interface ISsdpReceiver : IDiscoveryProtocol
    {
        Task RequestAnnouncementAsync(
            CancellationToken ct);
    }
}
