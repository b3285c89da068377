/*
 * Disposable SSDP socket wrapper. PacketReceived carries incoming packets once
 * StartReceivingPackets has been called, and SendPacket sends SsdpPacket objects. It also manages
 * multicast group membership and the multicast time-to-live.
 */
using System;
using System.Net;
using Telvonex.Net.Ssdp.Private.Common;

namespace Telvonex.Net.Ssdp.Private.Common
{
    interface ISsdpClient : IDisposable
    {
        event EventHandler<SsdpPacketReceivedEventArgs> PacketReceived;

        /// <summary>
        ///     See <see cref="ISharedUdpClient.LocalIPEndpoint" />.
        /// </summary>
        IPEndPoint LocalIPEndpoint { get; }

        void StartReceivingPackets();

        void SendPacket(SsdpPacket packet);

        /// <summary>
        /// Argument order here puts the time-to-live first, the reverse of
        /// ISharedUdpClient.JoinMulticastGroup, so take care when forwarding calls.
        /// </summary>
        void JoinMulticastGroup(
            int searchPacketsTimeToLive,
            IPAddress multicastAddress);

        void DropMulticastGroup(IPAddress multicastAddress);

        void SetIPMulticastTimeToLive(int searchPacketsTimeToLive);
    }
}
