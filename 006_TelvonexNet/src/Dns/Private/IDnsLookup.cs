/*
 * Forward DNS lookup used by DnsService: one preferred IPv4 address for a name, or all of its
 * external IPv4 addresses.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Net.Dns.Private
{
    public interface IDnsLookup
    {
        Task<IPAddress> GetIpAddressAsync(string hostName, CancellationToken ct);

        Task<IReadOnlyList<IPAddress>> GetExternalIpAddressesAsync(string hostName, CancellationToken ct);
    }
}
