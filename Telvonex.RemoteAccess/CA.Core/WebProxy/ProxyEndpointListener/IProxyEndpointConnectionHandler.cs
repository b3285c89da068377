using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CA.Core.WebProxy.TcpConnection;

namespace CA.Core.WebProxy.ProxyEndpointListener
{
    /// <summary>
    /// Listens on a local port for an endpoint and tells each browser connection accepted (over TLS with the given
    /// certificate).
    /// </summary>
    public interface IProxyEndpointConnectionHandler
    {
        event EventHandler<ConnectionOpenedEventArgs> ConnectionOpened;

        /// <summary>
        /// https://host:port/ of the listening port, once open.
        /// </summary>
        string Address { get; }

        bool TryOpen(Guid endpointId, X509Certificate2 certificate, string hostName, int portNumber);

        Task CloseAsync();

        void CloseAllConnections();

        void CloseConnection(ITcpConnection tcpConnection);
    }
}
