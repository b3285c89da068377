// Stand-in for a network camera's discovery answers on one UDP port: WS-Discovery (April 2005)
// Probe -> ProbeMatches naming the ONVIF device service; SSDP M-SEARCH -> a response whose LOCATION
// is the camera's UPnP device description.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Stubs.Camera
{
    public sealed class WsDiscoveryResponder : IDisposable
    {
        private static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";
        private static readonly XNamespace Addressing = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
        private static readonly XNamespace Discovery = "http://schemas.xmlsoap.org/ws/2005/04/discovery";
        private readonly CameraDevice camera;
        private readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private volatile bool running;

        public WsDiscoveryResponder(CameraDevice camera)
        {
            this.camera = camera;
        }

        public IPEndPoint LocalEndPoint => (IPEndPoint)udp.Client.LocalEndPoint;

        public void Start()
        {
            running = true;
            Task.Run(ReceiveLoopAsync);
        }

        public void Dispose()
        {
            running = false;
            udp.Close();
        }

        private async Task ReceiveLoopAsync()
        {
            while (running)
            {
                UdpReceiveResult received;
                try
                {
                    received = await udp.ReceiveAsync().ConfigureAwait(false);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    continue;
                }

                var reply = Answer(Encoding.UTF8.GetString(received.Buffer));
                if (reply != null)
                {
                    var bytes = Encoding.UTF8.GetBytes(reply);
                    await udp.SendAsync(bytes, bytes.Length, received.RemoteEndPoint).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// An SSDP response for an M-SEARCH (ssdp:all, upnp:rootdevice or the camera's type); a
        /// ProbeMatches for a Probe without types or asking for NetworkVideoTransmitter; otherwise null.
        /// </summary>
        private string Answer(string message)
        {
            if (message.StartsWith("M-SEARCH ", StringComparison.Ordinal))
            {
                return SsdpAnswer(message);
            }

            XDocument probe;
            try
            {
                probe = XDocument.Parse(message);
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }

            var header = probe.Root?.Element(Soap + "Header");
            var messageId = (string)header?.Element(Addressing + "MessageID");
            var probeElement = probe.Root?.Element(Soap + "Body")?.Element(Discovery + "Probe");
            if (messageId == null || probeElement == null)
            {
                return null;
            }

            var types = (string)probeElement.Element(Discovery + "Types");
            if (!string.IsNullOrWhiteSpace(types) && !types.Split(' ').Any(t => t.EndsWith(":NetworkVideoTransmitter", StringComparison.Ordinal)))
            {
                return null;
            }

            var scopes = string.Join(" ", new OnvifService(camera).Scopes());
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                   $"<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"{Soap.NamespaceName}\" xmlns:wsa=\"{Addressing.NamespaceName}\" xmlns:d=\"{Discovery.NamespaceName}\" xmlns:dn=\"http://www.onvif.org/ver10/network/wsdl\">" +
                   "<SOAP-ENV:Header><wsa:MessageID>uuid:" + Guid.NewGuid() + "</wsa:MessageID>" +
                   $"<wsa:RelatesTo>{messageId}</wsa:RelatesTo><wsa:To>http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous</wsa:To>" +
                   "<wsa:Action>http://schemas.xmlsoap.org/ws/2005/04/discovery/ProbeMatches</wsa:Action></SOAP-ENV:Header>" +
                   "<SOAP-ENV:Body><d:ProbeMatches><d:ProbeMatch>" +
                   $"<wsa:EndpointReference><wsa:Address>{camera.EndpointUuid}</wsa:Address></wsa:EndpointReference>" +
                   "<d:Types>dn:NetworkVideoTransmitter</d:Types>" +
                   $"<d:Scopes>{scopes}</d:Scopes><d:XAddrs>{camera.BaseUri}onvif/device_service</d:XAddrs>" +
                   "<d:MetadataVersion>1</d:MetadataVersion></d:ProbeMatch></d:ProbeMatches></SOAP-ENV:Body></SOAP-ENV:Envelope>";
        }

        private string SsdpAnswer(string message)
        {
            var searchTarget = message.Split(new[] { "\r\n" }, StringSplitOptions.None)
                .Where(line => line.StartsWith("ST:", StringComparison.OrdinalIgnoreCase))
                .Select(line => line.Substring(3).Trim())
                .FirstOrDefault();
            if (searchTarget != "ssdp:all" && searchTarget != "upnp:rootdevice" && searchTarget != CameraDevice.UpnpDeviceType)
            {
                return null;
            }

            return "HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\n" +
                   $"DATE: {DateTime.UtcNow.ToString("r", System.Globalization.CultureInfo.InvariantCulture)}\r\nEXT: \r\n" +
                   $"LOCATION: {camera.BaseUri}rootdesc1.xml\r\nSERVER: Linux/4.9, UPnP/1.0, Camera Stand-in/1.0\r\n" +
                   $"ST: {searchTarget}\r\nUSN: uuid:{camera.EndpointUuid.Substring(9)}::{searchTarget}\r\n\r\n";
        }
    }
}
