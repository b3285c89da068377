/*
 * Combines forward lookup, reverse lookup and an HTTP reachability check to implement IDnsService.
 * Literal IP strings are parsed directly for the IP result, and names go to IDnsLookup. A hostname
 * is returned only after it resolves in DNS, differs from this machine's name, forms a valid HTTP
 * URI with the given port and answers an HTTP ping; otherwise the result is an empty string.
 * Resolution failures mostly become null, empty strings or empty lists, but GetIpAsync lets
 * ResolveHostnameException propagate.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Net.Ping;
using CA.Core.Net;

namespace Telvonex.Net.Dns.Private
{
    internal class DnsService : IDnsService
    {
        private readonly CA.Core.Net.IDnsWrapper dnsWrapper;
        private readonly IReverseDnsLookup reverseDnsLookup;
        private readonly IDnsLookup dnsLookup;
        private readonly IPingService pingService;

        public DnsService(CA.Core.Net.IDnsWrapper dnsWrapper, IReverseDnsLookup reverseDnsLookup, IDnsLookup dnsLookup, IPingService pingService)
        {
            this.dnsWrapper = dnsWrapper;
            this.reverseDnsLookup = reverseDnsLookup;
            this.dnsLookup = dnsLookup;
            this.pingService = pingService;
        }

        public async Task<IpAndHostname> GetIpAndHostnameOrNullAsync(string address, int port, CancellationToken ct = default(CancellationToken))
        {
            IPAddress ipAddress;
            try
            {
                ipAddress = await GetIpAsync(address, ct).ConfigureAwait(false);
            }
            catch (ResolveHostnameException)
            {
                // Only a resolution failure yields null; cancellation and other exceptions still
                // propagate to the caller.
                return null;
            }
            // Works from the original address string rather than the resolved IP, so a name the
            // caller supplied is verified as given instead of being replaced by a reverse lookup.
            var hostname = await GetHostnameOrEmptyAsync(address, port, ct).ConfigureAwait(false);
            return new IpAndHostname(ipAddress, hostname);
        }

        public async Task<string> GetHostnameOrEmptyAsync(string address, int port, CancellationToken ct = default(CancellationToken))
        {
            string hostname;

            if (IPAddress.TryParse(address, out var _))
            {
                hostname = await reverseDnsLookup.GetHostnameAsync(address, ct).ConfigureAwait(false);
            }
            else
            {
                hostname = address;
            }

            // An empty or whitespace name, such as the empty string an unsuccessful reverse lookup
            // returns, skips verification entirely.
            if (string.IsNullOrWhiteSpace(hostname))
            {
                return string.Empty;
            }

            var isHostnameVerified = await VerifyHostnameAsync(hostname, port, ct).ConfigureAwait(false);
            if (!isHostnameVerified)
            {
                Log.Info($"Discarding unresponsive hostname {hostname}");
            }

            return isHostnameVerified ? hostname : string.Empty;
        }

        public async Task<IPAddress> GetIpAsync(string address, CancellationToken ct = default(CancellationToken))
        {
            if (IPAddress.TryParse(address, out var ip))
            {
                return ip;
            }

            return await dnsLookup.GetIpAddressAsync(address, ct).ConfigureAwait(false);
        }

        public async Task<IReadOnlyList<IPAddress>> TryGetExternalIpAddressesAsync(string address, CancellationToken ct = default(CancellationToken))
        {
            // A literal IP is returned as-is, even a link-local one that the DNS path would filter
            // out.
            if (IPAddress.TryParse(address, out var ip))
            {
                return new[] { ip };
            }

            try
            {
                return await dnsLookup.GetExternalIpAddressesAsync(address, ct).ConfigureAwait(false);
            }
            catch (ResolveHostnameException)
            {
                // A resolution failure yields an empty list, so callers see no external addresses
                // rather than an exception.
                return new List<IPAddress>();
            }
        }

        private async Task<bool> VerifyHostnameAsync(string hostname, int port, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            // The checks run cheapest first; the HTTP ping, which can wait up to the interface's
            // default 5000 ms timeout, runs last.
            if (!await VerifyHostnameInDnsAsync(hostname).ConfigureAwait(false))
            {
                return false;
            }

            var localHostname = dnsWrapper.GetHostName();
            // A name equal to this machine's own name, compared without regard to case, is
            // rejected so the local computer is not reported as the target's hostname.
            if (string.Equals(hostname, localHostname, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            try
            {
                // Building the URI only checks that the name and port form a legal HTTP URI; the
                // URI itself is discarded.
                var _ = new UriBuilder(Uri.UriSchemeHttp, hostname, port).Uri;
            }
            catch (UriFormatException e)
            {
                Log.Info($"Discarding invalid hostname {hostname}: {e.Message}");
                return false;
            }

            ct.ThrowIfCancellationRequested();

            // With the shown PingService, any HTTP answer counts, including some error responses.
            return await pingService.SendHttpPingAsync(hostname, port).ConfigureAwait(false);
        }

        private async Task<bool> VerifyHostnameInDnsAsync(string hostname)
        {
            try
            {
                // A lookup that succeeds counts as verified; the returned addresses are not
                // inspected.
                if (string.IsNullOrEmpty(hostname))
                {
                    return false;
                }

                await dnsWrapper.GetHostEntryAsync(hostname).ConfigureAwait(false);
                return true;
            }
            catch (SocketException socketException)
            {
                // HostNotFound is the expected result for an unknown name and is not logged; other
                // socket errors are logged as warnings but also return false.
                if (socketException.SocketErrorCode == SocketError.HostNotFound)
                {
                    return false;
                }

                Log.Warn($"Failed to verify hostname in DNS: {socketException}");
                return false;
            }
        }
    }
}
