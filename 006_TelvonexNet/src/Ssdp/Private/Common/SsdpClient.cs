namespace Telvonex.Net.Ssdp.Private.Common
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Threading;
    using Telvonex.Core.Logging;

    /// <summary>
    /// The class handles the sending and receiving of SSDP packets.
    /// </summary>
    internal class SsdpClient : ISsdpClient
    {
        /// <summary>
        /// Caps the queue between receiving and processing. When full, the oldest packet is dropped
        /// so memory stays bounded under load.
        /// </summary>
        private const int MaxPacketQueueSize = 5000; // Used to prevent out of memory exception during high traffic/CPU load

        private readonly ConcurrentQueue<UdpReceivedData> packetsToProcess = new ConcurrentQueue<UdpReceivedData>();
        private readonly AutoResetEvent packetsAvailable = new AutoResetEvent(false);
        private readonly ISharedUdpClient udpClient;
        private readonly System.Net.IPAddress subnetMask;
        private readonly SsdpPacketType receivePacketType;
        private readonly ILog log = Log.Create("DeviceDiscovery");
        /// <summary>
        /// Volatile because both worker threads poll it to decide when to exit.
        /// </summary>
        private volatile bool isDisposed;
        private Thread packetProcessor;
        private Thread receiveThread;

        public SsdpClient(ISharedUdpClient udpClient, System.Net.IPAddress subnetMask, SsdpPacketType receivePacketType)
        {
            this.udpClient = udpClient;
            this.subnetMask = subnetMask;
            this.receivePacketType = receivePacketType;
            // A no-op subscriber means PacketReceived is never null when raised.
            this.PacketReceived += (sender, e) =>
            {
                // Have to initialize with an empty delegate to prevent null ref. checks everywhere
            };
        }

        /// <summary>
        /// The event is raised when a SSDP packet is received
        /// </summary>
        public event EventHandler<SsdpPacketReceivedEventArgs> PacketReceived;

        public System.Net.IPEndPoint LocalIPEndpoint
        {
            get
            {
                this.AssertIsNotDisposed();
                return this.udpClient.LocalIPEndpoint;
            }
        }
        
        /// <summary>
        /// Method to start processing packets. A thread to receive data from the udp client and another thread that takes data
        /// from the receiving thread and sends an event are created and started.
        /// </summary>
        public void StartReceivingPackets()
        {
            this.AssertIsNotDisposed();
            this.log.Info("Start receive on address " + this.udpClient.LocalIPEndpoint.Address);
            // A shared GUID in both thread names pairs the receiver with its processor when
            // reading logs.
            var guid = Guid.NewGuid();
            this.packetProcessor = new Thread(this.ProcessPacketThread);
            this.packetProcessor.IsBackground = true;
            this.packetProcessor.Name = this.packetProcessor.ManagedThreadId + @"_SsdpClientEvent_" + this.udpClient.LocalIPEndpoint.Address + "_" + guid;
            this.packetProcessor.Start();

            this.receiveThread = new Thread(this.ReceivePacketsThread);
            this.receiveThread.IsBackground = true;
            // Reading the socket promptly limits drops in the OS buffer. Heavier parsing runs on
            // the other thread.
            this.receiveThread.Priority = ThreadPriority.AboveNormal;
            this.receiveThread.Name = this.receiveThread.ManagedThreadId + @"_SsdpClientReceive_" + this.udpClient.LocalIPEndpoint.Address + "_" + guid;
            this.receiveThread.Start();
        }

        /// <summary>
        /// A method to send a package. The ssdp packet is converted to a UTF8 encoded byte array.
        /// The sending might for different reasons fail. 
        /// http://markmail.org/message/pv6stfeiu5op34wv#query:target:ssdp:all+page:1+mid:vdjjncbcj66moqyd+state:results
        /// </summary>
        /// <param name="packet">The packet to send</param>
        public void SendPacket(SsdpPacket packet)
        {
            this.AssertIsNotDisposed();
            byte[] ssdpPacket = packet.ConvertToBytePacket();
            this.udpClient.Send(ssdpPacket, ssdpPacket.Length, packet.DestinationIPEndPoint);
        }

        /// <summary>
        /// Joining a multicast group
        /// </summary>
        /// <param name="searchPacketsTimeToLive">Packets time to live, numbers of hops</param>
        /// <param name="multicastAddress">Multicast group to join</param>
        public void JoinMulticastGroup(int searchPacketsTimeToLive, System.Net.IPAddress multicastAddress)
        {
            this.AssertIsNotDisposed();
            // Joins on this client's own local address, so multicast is received on that interface
            // only.
            this.udpClient.JoinMulticastGroup(multicastAddress, this.LocalIPEndpoint.Address, searchPacketsTimeToLive);
        }

        /// <summary>
        /// Drops a multiast group.
        /// </summary>
        /// <param name="multicastAddress">Multicast group to drop</param>
        public void DropMulticastGroup(System.Net.IPAddress multicastAddress)
        {
            this.AssertIsNotDisposed();
            this.udpClient.DropMulticastGroup(multicastAddress);
        }

        /// <summary>
        /// Set IP Multicast TTL
        /// </summary>
        /// <param name="searchPacketsTimeToLive">Packets time to live, numbers of hops</param>
        public void SetIPMulticastTimeToLive(int searchPacketsTimeToLive)
        {
            this.AssertIsNotDisposed();
            this.udpClient.SetIPMulticastTimeToLive(searchPacketsTimeToLive);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Closing the UDP client first unblocks Receive so the receive thread can leave its
            // loop.
            if (disposing && this.udpClient != null)
            {
                try
                {
                    this.udpClient.Dispose();
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    this.log.Warn("Error disposing udp client {0}", ex);
                }
            }

            // The guard makes repeated Dispose calls do the thread shutdown only once. The UDP
            // client is still disposed on every call.
            if (!this.isDisposed)
            {
                this.isDisposed = true;

                // Wakes the processor so it notices isDisposed instead of waiting out its 5 s
                // timeout.
                this.packetsAvailable.Set();

                if (this.packetProcessor == null)
                {
                    this.log.Warn("Disposing before processor was started");
                }
                else if (!this.packetProcessor.Join(TimeSpan.FromSeconds(5)))
                {
                    this.log.Warn("Timeout when waiting for processor to finish");
                }

                if (this.receiveThread == null)
                {
                    this.log.Warn("Disposing before receiver was started");
                }
                else if (!this.receiveThread.Join(TimeSpan.FromSeconds(5)))
                {
                    this.log.Warn("Timeout when waiting for receiver to finish");
                }

                // The event is closed only after the threads are joined or have timed out.
                this.packetsAvailable.Close();
            }
        }

        /// <summary>
        /// Checks that the object hasn't been disposed.
        /// </summary>
        private void AssertIsNotDisposed()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException("SsdpClient");
            }
        }

        private void ReceivePacketsThread()
        {
            while (!this.isDisposed)
            {
                try
                {
                    var data = this.udpClient.Receive();
                    this.log.Trace("SSDP device: {0}", data.RemoteSender.Address);

                    // Enqueue first, then trim, so the newest packet is kept. For example, with
                    // 5001 entries the oldest one is removed.
                    this.packetsToProcess.Enqueue(data);

                    if (this.packetsToProcess.Count > MaxPacketQueueSize)
                    {
                        this.log.Error("Packet processing queue exceed maximum value - removing oldest");

                        UdpReceivedData ignored;
                        this.packetsToProcess.TryDequeue(out ignored);
                    }

                    // The auto-reset event may merge several signals into one. The processor
                    // drains the whole queue on each wake, so no packet is left behind.
                    this.packetsAvailable.Set();
                }
                catch (ObjectDisposedException)
                {
                    this.log.Info("Socket was closed while receiving, stopping receiving.");
                    break;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    // Interrupted and Shutdown mean the socket was closed, so receiving ends.
                    // Other socket errors are logged and the loop keeps going.
                    if (ex.SocketErrorCode == System.Net.Sockets.SocketError.Interrupted || ex.SocketErrorCode == System.Net.Sockets.SocketError.Shutdown)
                    {
                        this.log.Info("Socket was closed while receiving, stopping receiving.");
                        break;
                    }

                    if (ex.SocketErrorCode == System.Net.Sockets.SocketError.AddressNotAvailable)
                    {
                        this.log.Warn("AddressNotAvailable, for : " + this.udpClient.LocalIPEndpoint);
                    }
                    else
                    {
                        this.log.Error("Unexpected error while receiving. {0}", ex);
                    }
                }
            }
        }

        private void ProcessPacketThread()
        {
            while (!this.isDisposed)
            {
                // The 5 s timeout lets the thread recheck isDisposed even when no signal arrives.
                this.packetsAvailable.WaitOne(TimeSpan.FromSeconds(5));
                while (this.packetsToProcess.Any() && !this.isDisposed)
                {
                    UdpReceivedData data = null;
                    if (this.packetsToProcess.TryDequeue(out data))
                    {
                        this.ParsePacketAndSendEvent(data);
                    }
                }
            }
        }

        /// <summary>
        /// http://en.wikipedia.org/wiki/User_Datagram_Protocol
        /// </summary>
        /// <param name="udpData">The received data containing the packet</param>
        private void ParsePacketAndSendEvent(UdpReceivedData udpData)
        {
            string packetString = SsdpConstants.SsdpEncoding.GetString(udpData.ReceivedData);

            if (string.IsNullOrEmpty(packetString))
            {
                this.log.Warn("Empty packet received from {0}", udpData.RemoteSender);
                return;
            }

            SsdpPacket packet = this.ExtractPacket(packetString);
            if (packet == null) // Should really never happen since error handling is inside the parser.
            {
                return;
            }

            // Destination is our local endpoint and source is the sender. The responder later
            // replies to SourceIPEndPoint.
            packet.DestinationIPEndPoint = this.udpClient.LocalIPEndpoint;
            packet.SourceIPEndPoint = udpData.RemoteSender;
            var connectionInfo = new SsdpDeviceConnectionInfo(udpData.RemoteSender, this.udpClient.LocalIPEndpoint, this.subnetMask, null, false, false);
            var args = new SsdpPacketReceivedEventArgs(packet, connectionInfo);
            // Runs on the processor thread, so a slow handler delays every later packet on this
            // client.
            this.PacketReceived(this, args);
        }

        /// <summary>
        /// A dispatcher that given the packettype (Notify, search response, search) rparses and packages the packet correctly (a SsdpPacket instance)
        /// </summary>
        /// <param name="packetString">The packet string from which data should be extracted and a ssdppacket created</param>
        /// <returns>A ssdp packet or null if the packettype is not recognized</returns>
        private SsdpPacket ExtractPacket(string packetString)
        {
            // Each client parses only the packet type it was created for. An unknown type returns
            // null, and the packet is dropped.
            switch (this.receivePacketType)
            {
                case SsdpPacketType.Notify:
                    return SsdpPacketParser.ParseNotifyPacket(packetString);
                case SsdpPacketType.Search:
                    return SsdpPacketParser.ParseSearchPacket(packetString);
                case SsdpPacketType.SearchResponse:
                    return SsdpPacketParser.ParseSearchResponsePacket(packetString);
                default:
                    this.log.Error("Unknown listening packet type: " + this.receivePacketType);
                    return null;
            }
        }
    }
}
