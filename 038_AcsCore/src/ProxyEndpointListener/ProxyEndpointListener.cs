/*
 * Adapts a framework TcpListener to IProxyEndpointListener. It picks the bind address from the
 * host name and turns each accepted client into an opened TcpConnection tied to the endpoint id
 * and certificate.
 */
namespace AcsCore.ProxyEndpointListener
{
    using System;
    using System.Globalization;
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Cryptography.X509Certificates;
    using AcsCore.TcpConnection;

    public class ProxyEndpointListener : IProxyEndpointListener
    {
        private readonly Guid endpointId;
        private readonly TcpListener tcpListener;
        private readonly X509Certificate2 certificate;

        public ProxyEndpointListener(Guid endpointId, X509Certificate2 certificate, string host, int port)
        {
            this.endpointId = endpointId;
            this.certificate = certificate;

            // localhost and loopback bind to the loopback address and any to all interfaces. Any
            // other name binds to the first address DNS returns, so a name resolving to two
            // addresses listens on the first only.
            switch (host.ToLower(CultureInfo.InvariantCulture))
            {
                case "localhost":
                case "loopback":
                    tcpListener = new TcpListener(IPAddress.Loopback, port);
                    break;

                case "any":
                    tcpListener = new TcpListener(IPAddress.Any, port);
                    break;

                default:
                    tcpListener = new TcpListener(Dns.GetHostEntry(host).AddressList[0], port);
                    break;
            }
        }

        public bool? ServerIsBound => tcpListener.Server?.IsBound;

        /// <summary>
        /// Read from the local endpoint, so after Start with port 0 it reports the port the system
        /// assigned.
        /// </summary>
        public int? Port => ((IPEndPoint)tcpListener?.LocalEndpoint)?.Port;

        public void Start()
        {
            tcpListener.Start();
        }

        public void Stop()
        {
            tcpListener.Stop();
        }

        public IAsyncResult BeginAcceptTcpConnection(AsyncCallback callback, object state)
        {
            return tcpListener.BeginAcceptTcpClient(callback, tcpListener);
        }

        public ITcpConnection EndAcceptTcpConnection(IAsyncResult asyncResult)
        {
            // Each accepted client is opened with the https flag set and this endpoint's
            // certificate before it is returned. An exception from that step propagates to the
            // caller's accept callback.
            var tcpClient = tcpListener.EndAcceptTcpClient(asyncResult);
            var tcpConnection = new AcsCore.TcpConnection.TcpConnection(endpointId);
            tcpConnection.Open(tcpClient, true, certificate);
            return tcpConnection;
        }
    }
}
