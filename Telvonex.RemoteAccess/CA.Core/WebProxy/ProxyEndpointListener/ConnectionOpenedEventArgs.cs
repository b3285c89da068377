using System;
using CA.Core.WebProxy.TcpConnection;

namespace CA.Core.WebProxy.ProxyEndpointListener
{
    public class ConnectionOpenedEventArgs : EventArgs
    {
        public ConnectionOpenedEventArgs(ITcpConnection connection)
        {
            Connection = connection;
        }

        public ITcpConnection Connection { get; }
    }
}
