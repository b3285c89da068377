using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CA.Core.WebProxy.TcpConnection;

namespace CA.Core.WebProxy.ProxyEndpointListener
{
    /// <summary>
    /// Listens on the loopback address only; every accepted connection is authenticated as a TLS server with the
    /// endpoint's certificate before it is told. A connection whose handshake fails is dropped.
    /// </summary>
    public class ProxyEndpointConnectionHandler : IProxyEndpointConnectionHandler
    {
        private readonly List<ITcpConnection> connections = new List<ITcpConnection>();
        private readonly object syncRoot = new object();
        private TcpListener listener;
        private Task acceptLoop = Task.CompletedTask;

        public event EventHandler<ConnectionOpenedEventArgs> ConnectionOpened;

        public string Address { get; private set; }

        public bool TryOpen(Guid endpointId, X509Certificate2 certificate, string hostName, int portNumber)
        {
            try
            {
                listener = new TcpListener(IPAddress.Loopback, portNumber);
                listener.Start();
            }
            catch (SocketException)
            {
                listener = null;
                return false;
            }

            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Address = $"https://{hostName}:{port}/";
            acceptLoop = AcceptAsync(listener, endpointId, certificate);
            return true;
        }

        public async Task CloseAsync()
        {
            listener?.Stop();
            CloseAllConnections();
            try
            {
                await acceptLoop.ConfigureAwait(false);
            }
            catch (Exception exception) when (exception is SocketException || exception is ObjectDisposedException)
            {
            }
        }

        public void CloseAllConnections()
        {
            List<ITcpConnection> all;
            lock (syncRoot)
            {
                all = connections.ToList();
                connections.Clear();
            }

            foreach (var connection in all)
            {
                connection.Close();
            }
        }

        public void CloseConnection(ITcpConnection tcpConnection)
        {
            lock (syncRoot)
            {
                connections.Remove(tcpConnection);
            }

            tcpConnection.Close();
        }

        private async Task AcceptAsync(TcpListener tcpListener, Guid endpointId, X509Certificate2 certificate)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await tcpListener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception exception) when (exception is SocketException || exception is ObjectDisposedException)
                {
                    return;
                }

                var stream = new SslStream(client.GetStream(), false);
                try
                {
                    await stream.AuthenticateAsServerAsync(certificate, false, SslProtocols.Tls12, false).ConfigureAwait(false);
                }
                catch (Exception exception) when (exception is AuthenticationException || exception is System.IO.IOException)
                {
                    stream.Dispose();
                    client.Close();
                    continue;
                }

                var connection = new TcpConnection.TcpConnection(new ProxyConnectionId(endpointId, Guid.NewGuid()), client, stream);
                lock (syncRoot)
                {
                    connections.Add(connection);
                }

                ConnectionOpened?.Invoke(this, new ConnectionOpenedEventArgs(connection));
            }
        }
    }
}
