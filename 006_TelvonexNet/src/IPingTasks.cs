/*
 * Exposes ICMP ping as tasks that yield a PingReply. The target is given either as an IPAddress or
 * as a string. The timeout is a plain int, while buffer, options, cancellation token and state
 * object are all optional.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Telvonex.Net
{
    public interface IPingTasks
    {
        [NotNull, PublicAPI]
        Task<PingReply> GetSendTaskAsync(
            [NotNull] IPAddress address,
            int timeout,
            [CanBeNull] byte[] buffer = null,
            [CanBeNull] PingOptions options = null,
            CancellationToken cancellationToken = default(CancellationToken),
            [CanBeNull] object state = null);

        /// <summary>
        /// Same as the IPAddress overload, but the string may be a host name, which must be
        /// resolved before any reply can arrive.
        /// </summary>
        [NotNull, PublicAPI]
        Task<PingReply> GetSendTaskAsync(
            [NotNull] string hostNameOrAddress,
            int timeout,
            [CanBeNull] byte[] buffer = null,
            [CanBeNull] PingOptions options = null,
            CancellationToken cancellationToken = default(CancellationToken),
            [CanBeNull] object state = null);
    }
}
