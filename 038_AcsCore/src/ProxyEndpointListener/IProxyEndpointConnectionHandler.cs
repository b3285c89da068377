/*
 * Contract for owning one endpoint's listener: open it for an id, certificate, host and port,
 * announce accepted connections through ConnectionOpened, and close them.
 */
namespace AcsCore.ProxyEndpointListener
{
    using System;
    using System.Security.Cryptography.X509Certificates;
    using AcsCore.TcpConnection;

    public interface IProxyEndpointConnectionHandler
    {
        event EventHandler<ConnectionOpenedEventArgs> ConnectionOpened;

        string Address { get; }

        bool TryOpen(Guid id, X509Certificate2 certificate, string hostName, int portNumber);

        void Close();

        void CloseAllConnections();

        void CloseConnection(ITcpConnection tcpConnection);
    }
}
