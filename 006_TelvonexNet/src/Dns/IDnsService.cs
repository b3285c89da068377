/*
 * Declares cancellable asynchronous name resolution: an address to an IP, an address to a verified
 * hostname, and a hostname to its external IPv4 addresses, with failures reported as null, empty
 * or exceptions depending on the method.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Net.Dns
{
    public interface IDnsService
    {
        Task<IpAndHostname> GetIpAndHostnameOrNullAsync(string address, int port, CancellationToken ct = default(CancellationToken));

        Task<string> GetHostnameOrEmptyAsync(string address, int port, CancellationToken ct = default(CancellationToken));

        Task<IPAddress> GetIpAsync(string address, CancellationToken ct = default(CancellationToken));

        Task<IReadOnlyList<IPAddress>> TryGetExternalIpAddressesAsync(string address, CancellationToken ct = default(CancellationToken));
    }
}
