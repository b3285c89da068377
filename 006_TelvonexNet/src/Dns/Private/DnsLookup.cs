/*
 * Resolves hostnames to IPv4 addresses through an injected DNS wrapper. GetIpAddressAsync picks
 * one address: it maps a name that resolves to any of this machine's own addresses to loopback and
 * otherwise prefers a non-link-local address. GetExternalIpAddressesAsync returns every
 * non-link-local IPv4 address. Socket failures from the wrapper are rethrown as
 * ResolveHostnameException, so callers handle one exception type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Telvonex.Net.Dns.Private
{
    public class DnsLookup : IDnsLookup
    {
        private readonly CA.Core.Net.IDnsWrapper dnsWrapper;
        private readonly IIPAddressHelper ipAddressHelper;

        public DnsLookup(CA.Core.Net.IDnsWrapper dnsWrapper, IIPAddressHelper ipAddressHelper)
        {
            this.dnsWrapper = dnsWrapper;
            this.ipAddressHelper = ipAddressHelper;
        }

        public async Task<IPAddress> GetIpAddressAsync(string hostName, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            IPHostEntry hostEntry;
            IPHostEntry localHostEntry;

            try
            {
                hostEntry = await dnsWrapper.GetHostEntryAsync(hostName, ct).ConfigureAwait(false);
                // Resolves this machine's own name so its addresses can be compared with the
                // target's; a SocketException here is wrapped the same way as one from the main
                // lookup.
                localHostEntry = dnsWrapper.GetHostEntry(System.Net.Dns.GetHostName());
            }
            catch (SocketException e)
            {
                throw new ResolveHostnameException(e.Message, e);
            }

            // both of these entries will be populated if they have been successfully resolved
            if (hostEntry.AddressList.Length == 0 || localHostEntry.AddressList.Length == 0)
            {
                throw new ResolveHostnameException("No addresses found.");
            }

            foreach (var localEntry in localHostEntry.AddressList)
            {
                foreach (var entry in hostEntry.AddressList)
                {
                    if (localEntry.Equals(entry))
                    {
                        Log.Info($"Hostname {hostName} maps to a local endpoint.");
                        return IPAddress.Loopback;
                    }
                }
            }

            // Keeps only IPv4 addresses and drops IPAddress.None.
            var result = hostEntry.AddressList
                                  .Where(a => a.AddressFamily == AddressFamily.InterNetwork && a != IPAddress.None)
                                  .ToList();

            if (!result.Any())
            {
                // An all-IPv6 answer gets its own exception type so callers can report it
                // separately; a mixed answer with no usable IPv4 address falls through to the
                // general error.
                if (hostEntry.AddressList.All(a => a.AddressFamily == AddressFamily.InterNetworkV6))
                {
                    throw new Ipv6AddressException($"Failed to resolve {hostName} to a valid IPv4 address, only found IPv6");
                }

                throw new ResolveHostnameException("The provided hostname can not be resolved to an IP address.");
            }

            // Returns the first non-link-local address; when every candidate is link-local, the
            // first of them is still returned rather than failing.
            var externalAddress = result.FirstOrDefault(a => !ipAddressHelper.IsLinkLocal(a)) ?? result.First();
            Log.Info($"Hostname {hostName} maps to IP address {externalAddress}");
            return externalAddress;
        }

        public async Task<IReadOnlyList<IPAddress>> GetExternalIpAddressesAsync(string hostName, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            IPHostEntry hostEntry;
            try
            {
                hostEntry = await dnsWrapper.GetHostEntryAsync(hostName, ct).ConfigureAwait(false);
            }
            catch (SocketException e)
            {
                throw new ResolveHostnameException(e.Message, e);
            }

            // Unlike GetIpAddressAsync, this drops link-local addresses entirely, has no
            // local-host check, and returns an empty list instead of throwing when nothing
            // remains.
            var result = hostEntry.AddressList
                                  .Where(a => a.AddressFamily == AddressFamily.InterNetwork
                                      && !Equals(a, IPAddress.None)
                                      && !ipAddressHelper.IsLinkLocal(a))
                                  .ToList();

            Log.Info($"Hostname {hostName} maps to IP addresses {string.Join(", ", result)}");
            return result;
        }
    }
}
