/*
 * Finds a hostname for an address or name through reverse DNS. Input is validated synchronously,
 * then the lookup is queued through the HTTP throttler at high priority and run with
 * LongRunningTask.Run, because the native call blocks. A name is first forward-resolved, and its
 * first address is then reverse-resolved. Each failure, and each result that merely echoes the IP
 * text back, yields an empty string instead of an exception.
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

namespace Telvonex.Net.Dns.Private
{
    public class ReverseDnsLookup : IReverseDnsLookup
    {
        private readonly IHttpThrottler httpThrottler;

        public ReverseDnsLookup(IHttpThrottler httpThrottler)
        {
            this.httpThrottler = httpThrottler;
        }

        public Task<string> GetHostnameAsync(string hostNameOrAddress, CancellationToken ct = default(CancellationToken))
        {
            ct.ThrowIfCancellationRequested();

            Parameter.RequiresNotNullOrWhiteSpace(hostNameOrAddress, nameof(hostNameOrAddress));

            var isIpAddress = IsValidIPAddress(hostNameOrAddress);
            var isHostName = IsValidHostName(hostNameOrAddress);
            // After the argument check, input that is neither a valid IP address nor a valid
            // hostname returns an empty string at once, without going through the throttler.
            if (!isIpAddress && !isHostName)
            {
                Log.Warn($"Both IP address and hostname are invalid: {hostNameOrAddress}");
                return Task.FromResult(string.Empty);
            }

            return httpThrottler.ThrottleAsync(() => ResolveHostNameAsync(hostNameOrAddress, ct), TaskPriority.High);
        }

        private static bool IsValidIPAddress(string ipAddress) => IPAddressValidator.IsValidIPAddress(ipAddress);

        private static bool IsValidHostName(string address) => HostNameHelper.IsValidHostName(address, false);

        private static Task<string> ResolveHostNameAsync(string hostNameOrAddress, CancellationToken ct)
        {
            return LongRunningTask.Run(() =>
            {
                // Checked again inside the task, because the throttler can delay its start until
                // after cancellation.
                ct.ThrowIfCancellationRequested();

                // A literal IP skips the forward step; for a name, only the first forward-resolved
                // address is reverse-resolved.
                if (!IPAddress.TryParse(hostNameOrAddress, out var ipAddress))
                {
                    IPAddress[] ipAddresses;
                    try
                    {
                        ipAddresses = System.Net.Dns.GetHostAddresses(hostNameOrAddress);
                    }
                    catch (System.Net.Sockets.SocketException e)
                    {
                        Log.Debug("Reverse DNS lookup failed: Address={0}, Exception='{1}'", hostNameOrAddress, e.Message);
                        return string.Empty;
                    }
                    if (ipAddresses.Length == 0)
                    {
                        return string.Empty;
                    }
                    ipAddress = ipAddresses.First();
                }

                try
                {
                    var result = NativeMethods.GetHostName(ipAddress);
                    Log.Debug("Reverse DNS lookup: Address={0} => IP Address={1}, Hostname={2}", hostNameOrAddress, ipAddress, result);
                    if (result == ipAddress.ToString())
                    {
                        return string.Empty;
                    }

                    return result;
                }
                catch (Win32Exception e)
                {
                    Log.Debug("Reverse DNS lookup failed: Address={0}, Exception='{1}'", hostNameOrAddress, e.Message);
                    return string.Empty;
                }
            }, ct);
        }
    }
}
