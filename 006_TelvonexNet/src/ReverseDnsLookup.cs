/*
 * Resolves an IP address or host name to a host name by reverse DNS, and returns an empty string
 * whenever no distinct name is found. GetHostNameAsync checks cancellation and validates the input
 * on the caller's thread, then hands ResolveHostNameAsync to the injected throttler at low
 * priority, and the lookup itself runs in a LongRunningTask. A host name is first
 * forward-resolved. Socket and Win32 failures are logged at debug level and become an empty result
 * instead of an exception.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace Telvonex.Net
{
    /// <summary>
    /// This class will resolve a host IP Address into a host name through reverse dns lookup
    /// </summary>
    public class ReverseDnsLookup : IReverseDnsLookup
    {
        public ReverseDnsLookup(IHttpThrottler httpThrottler)
        {
            this.httpThrottler = httpThrottler;
        }

        public Task<string> GetHostNameAsync(string hostNameOrAddress, CancellationToken ct = default(CancellationToken))
        {
            // Cancellation is checked before validation, so an already-cancelled token throws even
            // for invalid input.
            ct.ThrowIfCancellationRequested();
            Parameter.RequiresNotNullOrWhiteSpace(hostNameOrAddress);
            // Input that is neither a valid IP address nor a valid host name is rejected here,
            // before any work is queued.
            Parameter.Requires(IsValidIPAddress(hostNameOrAddress) || IsValidHostName(hostNameOrAddress));

            return httpThrottler.ThrottleAsync(() => ResolveHostNameAsync(hostNameOrAddress, ct), TaskPriority.Low);
        }

        private static Task<string> ResolveHostNameAsync(string hostNameOrAddress, CancellationToken ct)
        {
            return LongRunningTask.Run(
                () =>
                {
                    // Checked again when the task body actually starts, which can be later than
                    // the outer check.
                    ct.ThrowIfCancellationRequested();

                    IPAddress hostIpAddress;
                    if (!IPAddress.TryParse(hostNameOrAddress, out hostIpAddress))
                    {
                        IPAddress[] dnsIpAddresses;
                        try
                        {
                            dnsIpAddresses = System.Net.Dns.GetHostAddresses(hostNameOrAddress);
                        }
                        catch (System.Net.Sockets.SocketException e)
                        {
                            Log.Debug("Reverse DNS lookup failed: Address={0}, Exception='{1}'", hostNameOrAddress, e.Message);
                            return string.Empty;
                        }

                        if (dnsIpAddresses.Length == 0)
                        {
                            return string.Empty;
                        }

                        // Only the first forward-resolved address is used; a name that resolves to
                        // two addresses is reverse-looked-up through the first one alone.
                        hostIpAddress = dnsIpAddresses.First();
                    }

                    try
                    {
                        string hostname = DnsNativeMethods.GetHostName(hostIpAddress);
                        Log.Debug("Reverse DNS lookup: Address={0} => IP Address={1}, Hostname={2}", hostNameOrAddress, hostIpAddress, hostname);
                        return hostname == hostIpAddress.ToString() ? string.Empty : hostname;
                    }
                    catch (Win32Exception e)
                    {
                        Log.Debug("Reverse DNS lookup failed: Address={0}, Exception='{1}'", hostNameOrAddress, e.Message);
                        return string.Empty;
                    }
                }, ct);
        }

        private static bool IsValidIPAddress(string ipAddress)
        {
            return IPAddressValidator.IsValidIPAddress(ipAddress);
        }

        private static bool IsValidHostName(string address)
        {
            return HostNameHelper.IsValidHostName(address, false);
        }

        private readonly IHttpThrottler httpThrottler;
    }
}
