/*
 * Looks up a host entry for a name or address string through the injected IDnsWrapper. When the
 * input is an IP literal, a socket error or an empty address list falls back to a one-address
 * entry holding the parsed literal. Any other such failure yields null rather than an exception.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Telvonex.Net
{
    internal class HostNameResolver : IHostNameResolver
    {
        private readonly IDnsWrapper dnsWrapper;

        public HostNameResolver(IDnsWrapper dnsWrapper)
        {
            this.dnsWrapper = dnsWrapper;
        }

        public async Task<IPHostEntry> GetIPHostEntryAsync(string address)
        {
            // Null here means the lookup threw a SocketException and the input was not an IP
            // literal.
            var ipHostEntry = await ResolveHostNameAsync(address);
            if (ipHostEntry == null)
            {
                return null;    
            }

            if (!ipHostEntry.AddressList.Any())
            {
                if (IPAddress.TryParse(address, out var ipAddress))
                {
                    return new IPHostEntry
                    {
                        AddressList = new[] { ipAddress }
                    };
                }

                return null;
            }

            return ipHostEntry;
        }

        private Task<IPHostEntry> ResolveHostNameAsync(string address)
        {
            return TaskEx.Run(
                () =>
                {
                    try
                    {
                        return dnsWrapper.GetHostEntry(address);
                    }
                    catch (SocketException exception)
                    {
                        Log.Warn("Couldn't resolve host name. {0}", exception.Message);

                        if (IsGivenAddressIp(address))
                        {
                            // HostName is set to empty because no name was actually resolved.
                            return new IPHostEntry { HostName = string.Empty, AddressList = new[] { IPAddress.Parse(address) } };
                        }

                        return null;
                    }
                });
        }

        private static bool IsGivenAddressIp(string address)
        {
            return IPAddress.TryParse(address, out _);
        }
    }
}
