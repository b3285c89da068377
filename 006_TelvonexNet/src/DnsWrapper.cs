/*
 * Thin instance wrapper over the static, synchronous Dns.GetHostEntry, so HostNameResolver can be
 * given a substitute.
 */
using System.Net;

namespace Telvonex.Net
{
    internal class DnsWrapper : IDnsWrapper
    {
        public IPHostEntry GetHostEntry(string address)
        {
            return System.Net.Dns.GetHostEntry(address);
        }
    }
}
