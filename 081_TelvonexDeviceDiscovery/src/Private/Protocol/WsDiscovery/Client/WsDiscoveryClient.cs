namespace Telvonex.DeviceDiscovery.Private.Protocol.WsDiscovery.Client
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;

    /// <summary>
    /// WS-Discovery (April 2005) client on one local IPv4 address: multicasts a Probe to
    /// 239.255.255.250:3702 from that address and raises OnProbeResponse for every unicast reply
    /// that arrives on the same socket.
    /// </summary>
    internal sealed class WsDiscoveryClient : IDisposable
    {
        public const int DiscoveryPort = 3702;
        public static readonly IPAddress MulticastAddress = IPAddress.Parse("239.255.255.250");

        private readonly UdpClient udpClient;
        private volatile bool listening;
        private Guid probeMessageId = Guid.NewGuid();

        public WsDiscoveryClient(IPAddress localAddress)
        {
            LocalAddress = localAddress;
            udpClient = new UdpClient(new IPEndPoint(localAddress, 0));
            udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, localAddress.GetAddressBytes());
            udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 1);
        }

        public event EventHandler<OnProbeResponseEventArgs> OnProbeResponse;

        public IPAddress LocalAddress { get; }

        /// <summary>
        /// Where probes go: the WS-Discovery multicast group unless set to another address.
        /// </summary>
        public static IPEndPoint ProbeDestination { get; set; } = new IPEndPoint(MulticastAddress, DiscoveryPort);

        public void Start()
        {
            listening = true;
            Task.Run(ReceiveLoopAsync);
        }

        /// <summary>
        /// Sends one probe with a new message id; replies to earlier probes no longer match.
        /// With onlyNetworkVideoTransmitters the probe asks for dn:NetworkVideoTransmitter only.
        /// </summary>
        public Task SendDiscoveryProbeAsync(bool onlyNetworkVideoTransmitters)
        {
            probeMessageId = Guid.NewGuid();
            var probe = Encoding.UTF8.GetBytes(CreateProbe(probeMessageId, onlyNetworkVideoTransmitters));
            return udpClient.SendAsync(probe, probe.Length, ProbeDestination);
        }

        public void StopListening()
        {
            listening = false;
        }

        public void Dispose()
        {
            listening = false;
            udpClient.Close();
        }

        private async Task ReceiveLoopAsync()
        {
            while (listening)
            {
                UdpReceiveResult result;
                try
                {
                    result = await udpClient.ReceiveAsync().ConfigureAwait(false);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException e)
                {
                    Log.Debug($"WS-Discovery receive on {LocalAddress} failed: {e.Message}");
                    continue;
                }

                if (listening)
                {
                    OnProbeResponse?.Invoke(this, new OnProbeResponseEventArgs(result.RemoteEndPoint, Encoding.UTF8.GetString(result.Buffer), probeMessageId));
                }
            }
        }

        private static string CreateProbe(Guid messageId, bool onlyNetworkVideoTransmitters)
        {
            var types = onlyNetworkVideoTransmitters ? "<d:Types>dn:NetworkVideoTransmitter</d:Types>" : string.Empty;
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                   "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://schemas.xmlsoap.org/ws/2004/08/addressing\" " +
                   "xmlns:d=\"http://schemas.xmlsoap.org/ws/2005/04/discovery\" xmlns:dn=\"http://www.onvif.org/ver10/network/wsdl\">" +
                   "<s:Header><a:Action s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/04/discovery/Probe</a:Action>" +
                   $"<a:MessageID>uuid:{messageId}</a:MessageID>" +
                   "<a:ReplyTo><a:Address>http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous</a:Address></a:ReplyTo>" +
                   "<a:To s:mustUnderstand=\"1\">urn:schemas-xmlsoap-org:ws:2005:04:discovery</a:To></s:Header>" +
                   $"<s:Body><d:Probe>{types}</d:Probe></s:Body></s:Envelope>";
        }
    }
}
