/*
 * Maps an IP address or hostname to a hostname through reverse DNS.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Net.Dns.Private
{
    public interface IReverseDnsLookup
    {
        Task<string> GetHostnameAsync(string hostNameOrAddress, CancellationToken ct = default(CancellationToken));
    }
}
