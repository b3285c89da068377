/*
 * Declares resolving a host name to one IP address, with cancellation.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Net
{
    public interface IDnsLookup
    {
        Task<IPAddress> GetIpAddressAsync(string hostName, CancellationToken ct);
    }
}
