using System;
using System.Net;
using System.Net.Sockets;
using AcsCore.TcpConnection;

namespace Client.Common.WebProxy
{
    /// <summary>
    /// Wraps TcpListener so tests can supply their own implementation.
    /// </summary>
    public interface ITcpListener
    {
        /// <summary>
        /// Gets the result of calling TcpListener.Server.IsBound (if the basic TcpListener is null
        /// both when constructed (but not started) and when after started and then stopped).
        /// </summary>
        bool? ServerIsBound { get; }
        
        /// <summary>
        /// Gets the port the listener is listening on
        /// </summary>
        int? Port { get; }

        /// <summary>
        /// Starts listening to network requests
        /// </summary>
        void Start();

        /// <summary>
        /// Closes the listener
        /// </summary>
        void Stop();

        /// <summary>
        /// Begins an asynchronous request for an incoming connection attempt.
        /// </summary>
        /// <param name="callback">Delegate.</param>
        /// <param name="state">Object.</param>
        IAsyncResult BeginAcceptTcpConnection(AsyncCallback callback, object state);

        /// <summary>
        /// Asynchronously accepts an incoming connection attempt.
        /// </summary>
        /// <param name="asyncResult">An IAsyncResult returned by a call to BeginAcceptTcpConnection.</param>
        ITcpConnection EndAcceptTcpConnection(IAsyncResult asyncResult);
    }
}
