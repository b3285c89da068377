/*
 * Wraps a TCP listener so that its Begin/End accept pair yields ITcpConnection objects; bound
 * state and port are null when unknown.
 */
namespace AcsCore.ProxyEndpointListener
{
    using System;
    using AcsCore.TcpConnection;

    public interface IProxyEndpointListener
    {
        bool? ServerIsBound { get; }

        int? Port { get; }

        void Start();

        void Stop();

        IAsyncResult BeginAcceptTcpConnection(AsyncCallback callback, object state);

        ITcpConnection EndAcceptTcpConnection(IAsyncResult asyncResult);
    }
}
