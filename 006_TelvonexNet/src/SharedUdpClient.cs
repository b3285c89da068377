/*
 * Owns one UdpClient that is bound once, at construction, to a local endpoint, and offers blocking
 * receive, send and multicast membership on that socket until Dispose closes it. The socket gets a
 * larger receive buffer and ReuseAddress before binding, so other sockets can bind the same port
 * too. The parameterless constructor binds to port 0 on all interfaces, so the system picks the
 * port.
 */
using System.Net;
using System.Net.Sockets;
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.Net
{
    /// <summary>
    ///   Keeps one udp client open and manually closes it
    /// </summary>
    public class SharedUdpClient : ISharedUdpClient, System.IDisposable
    {
        public SharedUdpClient()
            : this(0)
        {
        }

        public SharedUdpClient(int port)
            : this(new IPEndPoint(IPAddress.Any, port))
        {
        }

        public SharedUdpClient(IPEndPoint localIPEndpoint)
        {
            this.localIPEndpoint = localIPEndpoint;
            udpClient = new UdpClient();
            udpClient.Client.ReceiveBufferSize = 200000;
            udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            // ReuseAddress only takes effect when set before Bind, so this order must stay; a bind
            // failure throws out of the constructor.
            udpClient.Client.Bind(localIPEndpoint);
        }

        public IPEndPoint LocalIPEndpoint
        {
            get
            {
                return localIPEndpoint;
            }
        }

        public UdpReceivedData Receive()
        {
            // Placeholder only: Receive blocks until a datagram arrives and then overwrites this
            // with the actual sender's address and port.
            var remoteSender = new IPEndPoint(IPAddress.Any, 0);
            byte[] receivedData = udpClient.Receive(ref remoteSender);
            return new UdpReceivedData
            {
                RemoteSender = remoteSender,
                ReceivedData = receivedData
            };
        }

        public void JoinMulticastGroup(IPAddress multicastAddress, int timeToLive)
        {
            udpClient.JoinMulticastGroup(multicastAddress, timeToLive);
        }

        public void JoinMulticastGroup(IPAddress multicastAddress, IPAddress localAddress, int timeToLive)
        {
            // This UdpClient.JoinMulticastGroup overload takes no TTL, so the TTL is set on the
            // socket first.
            SetIPMulticastTimeToLive(timeToLive);
            udpClient.JoinMulticastGroup(multicastAddress, localAddress);
        }

        public void DropMulticastGroup(IPAddress multicastAddress)
        {
            udpClient.DropMulticastGroup(multicastAddress);
        }

        public void SetIPMulticastTimeToLive(int ipMulticastTimeToLive)
        {
            udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, ipMulticastTimeToLive);
        }

        public int Send(byte[] datagram, int numberOfBytes, IPEndPoint endpoint)
        {
            return udpClient.Send(datagram, numberOfBytes, endpoint);
        }

        #region Implementation of IDisposable
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <param name="disposing">if true, managed resources should be disposed; otherwise, only unmanaged resources should be released.</param>
        protected virtual void Dispose(bool disposing)
        {
            // If disposing equals true, dispose all managed 
            // and unmanaged resources. 
            if (!disposing || udpClient == null)
            {
                // Nothing is closed when called with disposing false or when there is no client.
                return;
            }

            udpClient.Close();
        }
        #endregion

        private readonly IPEndPoint localIPEndpoint;
        private readonly UdpClient udpClient;
    }

    /// <summary>
    /// Holds one received payload together with the endpoint that sent it.
    /// </summary>
    public class UdpReceivedData
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Only used as container.")]
        public byte[] ReceivedData { get; set; }

        public IPEndPoint RemoteSender { get; set; }
    }
}
