/*
 * Event data that carries the ITcpConnection which was opened; it is set once when the object is
 * built and can only be read from outside.
 */
using System;
using AcsCore.TcpConnection;
using JetBrains.Annotations;

namespace AcsCore.ProxyEndpointListener
{
    [PublicAPI]
    public class ConnectionOpenedEventArgs : EventArgs
    {
        public ConnectionOpenedEventArgs(ITcpConnection connection)
            => Connection = connection;

        public ITcpConnection Connection { get; private set; }
    }
}
