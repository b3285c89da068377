/*
 * Wraps ICMP echo requests as awaitable tasks that yield a PingReply. A request is addressed by
 * IPAddress or by a host name or address string, with an optional payload buffer, PingOptions,
 * cancellation token and state object.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Net.Ping
{
    public interface IPingTasks
    {
        Task<PingReply> GetSendTaskAsync(
            IPAddress address,
            int timeout,
            byte[] buffer = null,
            PingOptions options = null,
            CancellationToken cancellationToken = default(CancellationToken), 
            object state = null);

        Task<PingReply> GetSendTaskAsync(
            string hostNameOrAddress,
            int timeout,
            byte[] buffer = null,
            PingOptions options = null,
            CancellationToken cancellationToken = default(CancellationToken),
            object state = null);
    }
}
