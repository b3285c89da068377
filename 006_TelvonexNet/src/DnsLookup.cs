/*
 * Resolves a host name to one IPv4 address, and substitutes the loopback address when the name
 * resolves to an address of this machine. Both the target name and the local host name are looked
 * up, and IPv6 entries are dropped from each list. Any address shared by the two lists yields
 * IPAddress.Loopback; otherwise the first remaining target address is returned. Socket failures,
 * empty lists and an unusable first address all surface as ResolveHostNameException.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Telvonex.Net
{
    public class DnsLookup : IDnsLookup
    {
        public async Task<IPAddress> GetIpAddressAsync(string hostName, CancellationToken ct)
        {
            // Checked before any lookup starts, so an already-cancelled token never triggers DNS
            // traffic.
            ct.ThrowIfCancellationRequested();

            IPHostEntry entry;
            IPHostEntry entryLocalhost;
            try
            {
                var hostEntry = await System.Net.Dns.GetHostEntryAsync(hostName).WithCancellation(ct);
                entry = hostEntry;
                entry.AddressList = IPAddressValidator.FilterOutIPv6(entry.AddressList).ToArray();
                // The local lookup is synchronous and not tied to the token; only the target
                // lookup can be cancelled.
                entryLocalhost = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                entryLocalhost.AddressList = IPAddressValidator.FilterOutIPv6(entryLocalhost.AddressList).ToArray();
            }
            catch (SocketException socketException)
            {
                Log.Warn("Unable to look up hostname {0}", socketException);
                throw new ResolveHostNameException("The provided hostname can not be resolved to an IP address.", socketException);
            }

            // An empty local list also fails the call, even when the target itself resolved.
            if (entry.AddressList.Length == 0 || entryLocalhost.AddressList.Length == 0)
            {
                Log.Warn("List is empty");
                throw new ResolveHostNameException("The provided hostname can not be resolved to an IP address.");
            }

            foreach (var address2 in entryLocalhost.AddressList)
            {
                foreach (var address1 in entry.AddressList)
                {
                    if (address2.Equals(address1))
                    {
                        Log.Info("Found match returning local address");
                        return IPAddress.Loopback;
                    }
                }
            }

            if (entry.AddressList[0] == null || entry.AddressList[0].Equals(IPAddress.None))
            {
                Log.Info("Could not resolve address {0}", hostName);
                throw new ResolveHostNameException("The provided hostname can not be resolved to an IP address.");
            }

            Log.Info("Returning IP address " + entry.AddressList[0]);
            return entry.AddressList[0];
        }
    }
}
