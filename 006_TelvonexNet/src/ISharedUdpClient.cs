/*
 * Disposable UDP client abstraction. It exposes its local endpoint and a Receive that returns
 * UdpReceivedData. It can join and drop multicast groups, set the multicast time-to-live, and send
 * bytes to an endpoint.
 */
using System;
using System.Net;
using JetBrains.Annotations;

namespace Telvonex.Net
{
    public interface ISharedUdpClient : IDisposable
    {
        [NotNull, PublicAPI]
        IPEndPoint LocalIPEndpoint { get; }

        [NotNull, PublicAPI]
        UdpReceivedData Receive();

        [PublicAPI]
        void JoinMulticastGroup(
            [NotNull] IPAddress multicastAddress,
            int timeToLive);

        /// <summary>
        /// Overload that also names the local address to join on, for hosts with several
        /// interfaces.
        /// </summary>
        [PublicAPI]
        void JoinMulticastGroup(
            [NotNull] IPAddress multicastAddress,
            [NotNull] IPAddress localAddress,
            int timeToLive);

        [PublicAPI]
        void DropMulticastGroup([NotNull] IPAddress multicastAddress);

        [PublicAPI]
        void SetIPMulticastTimeToLive(int ipMulticastTimeToLive);

        /// <summary>
        /// numberOfBytes bounds how much of datagram is sent; the int result is returned to the
        /// caller.
        /// </summary>
        [PublicAPI]
        int Send(
            [NotNull] byte[] datagram,
            int numberOfBytes,
            [NotNull] IPEndPoint endpoint);
    }
}
