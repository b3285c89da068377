using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;

namespace CA.Core.Net
{
    /// <summary>
    /// IDnsWrapper over System.Net.Dns. The lookup itself can't be cancelled; the token only stops
    /// the wait for it.
    /// </summary>
    [SingleInstance]
    public class DnsWrapper : IDnsWrapper
    {
        public string GetHostName() => Dns.GetHostName();

        public IPHostEntry GetHostEntry(string hostNameOrAddress) => Dns.GetHostEntry(hostNameOrAddress);

        public Task<IPHostEntry> GetHostEntryAsync(string hostNameOrAddress) => Dns.GetHostEntryAsync(hostNameOrAddress);

        public Task<IPHostEntry> GetHostEntryAsync(string hostNameOrAddress, CancellationToken ct) =>
            Dns.GetHostEntryAsync(hostNameOrAddress).WithCancellation(ct);
    }
}
