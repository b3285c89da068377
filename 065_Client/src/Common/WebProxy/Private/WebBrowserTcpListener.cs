using System.Net;
using System.Net.Sockets;
using AcsCore.TcpConnection;

namespace Client.Common.WebProxy.Private
{
    /// <summary>
    /// Browser & WPF specific implementation of ITcpListener.
    /// Extracted into a separate class to make it easier to create a unittest implementation and
    /// also to isolate/wrap some non-unittest-friendly stuff.
    /// </summary>
    internal class WebBrowserTcpListener : ITcpListener
    {
        private readonly TcpListener tcpListener;

        /// <summary>
        /// Binds to the IPv4 loopback address, matching the address the browser is given.
        /// </summary>
        public WebBrowserTcpListener(int port)
        {
            tcpListener = new TcpListener(IPAddress.Loopback, port);
        }

        public bool? ServerIsBound => tcpListener.Server?.IsBound;

        /// <summary>
        /// Once started with port 0 this gives the port the system assigned.
        /// </summary>
        public int? Port => (tcpListener?.LocalEndpoint as IPEndPoint)?.Port;

        public void Start() => tcpListener.Start();

        public void Stop() => tcpListener.Stop();


        /// <summary>
        /// The state argument is ignored; the callback receives the TcpListener as AsyncState
        /// instead.
        /// </summary>
        public System.IAsyncResult BeginAcceptTcpConnection(System.AsyncCallback callback, object state)
            => tcpListener.BeginAcceptTcpClient(callback, tcpListener);

        public ITcpConnection EndAcceptTcpConnection(System.IAsyncResult asyncResult)
        {
            var client = tcpListener.EndAcceptTcpClient(asyncResult);

            // The accepted client is handed to the new connection, which owns it from here on.
            // The browser's connections belong to no group, and the loopback listener speaks plain HTTP.
            var conn = new TcpConnection(System.Guid.Empty);
            conn.Open(client, false, null);

            return conn;
        }
    }
}
