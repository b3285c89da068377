/*
 * Accepts TCP connections on a port and hands each parsed HTTP request to a HandleRequest
 * delegate. Start binds on all interfaces, arms an asynchronous accept and picks an IPv4 address
 * of the host for building RTSP URIs. Each accepted connection is read on its own background
 * thread. A request that cannot be parsed is dropped by closing its socket, and a handler failure
 * gets a 500 reply. Stop or Dispose closes the listening socket, which ends the accept loop.
 */
namespace MediaServer.Http
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using Telvonex.Core.Logging;

    public class HttpServer : IDisposable
    {
        private const int ReceiveTimeout = 60000;
        private readonly HandleRequest handler;
        private readonly Action<int> reportPortBlockedAction;
        private Socket socket;
        private bool disposed;

        /// <summary>
        /// Nothing is opened here, so Start must be called before any connection is accepted.
        /// reportPortBlockedAction receives the port when it is already in use.
        /// </summary>
        public HttpServer(int port, HandleRequest handler, Action<int> reportPortBlockedAction)
        {
            this.Port = port;
            this.handler = handler;
            this.reportPortBlockedAction = reportPortBlockedAction;
        }

        public IPAddress IPAddress { get; private set; }

        public int Port { get; }

        public void Start()
        {
            Log.Debug("Starting on port " + this.Port);

            try
            {
                this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
                {
                    NoDelay = true,
                    ReceiveTimeout = ReceiveTimeout
                };

                this.socket.Bind(new IPEndPoint(IPAddress.Any, this.Port));
                this.socket.Listen(100);
                // Accepting begins before the address lookup below, so a client may connect while
                // IPAddress is still null.
                this.socket.BeginAccept(this.ClientConnected, this.socket);

                IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());

                // Select the first available IPv4 address as IP address. IP Address is used when creating RTSP uris.
                this.IPAddress = IPAddress.Loopback;
                foreach (var addr in host.AddressList)
                {
                    if (addr.AddressFamily == AddressFamily.InterNetwork)
                    {
                        this.IPAddress = addr;
                        Log.Debug("Using following IP address in RTSP uri: {0}:{1}", this.IPAddress, this.Port);
                        break;
                    }
                }

                Log.Info("Started");
            }
            catch (SocketException ex)
            {
                Log.Warn("Failed to start: {0}", ex.SocketErrorCode);
                // A SocketException from the DNS lookup is also caught here, after the socket is
                // already listening. Only an address-in-use error reaches the callback.
                if (ex.SocketErrorCode == SocketError.AddressAlreadyInUse)
                {
                    this.reportPortBlockedAction(this.Port);
                }
            }
        }

        public void Stop()
        {
            Log.Debug("Stopping " + this.Port);
            this.socket.Close();
            Log.Debug("Stopped " + this.Port);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls harmless. The null check covers Start never
        /// having run.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if ((!this.disposed) && disposing)
            {
                this.disposed = true;
                this.socket?.Close();
            }
        }

        /// <summary>
        /// Callback for each accepted connection. Unless the listener has been closed, every path
        /// re-arms BeginAccept so the server keeps accepting.
        /// </summary>
        private void ClientConnected(IAsyncResult result)
        {
            Log.Debug("Client connected");
            var listener = (Socket) result.AsyncState;
            Socket workerSocket;
            try
            {
                workerSocket = listener.EndAccept(result);
            }
            catch (SocketException ex)
            {
                Log.Warn("Failed to accept rtsp over http client connection: {0}", ex);
                listener.BeginAccept(this.ClientConnected, listener);
                return;
            }
            catch (ObjectDisposedException)
            {
                // Closing the socket in Stop or Dispose completes the pending accept with this
                // exception, and returning here ends the accept loop.
                Log.Info("Rtsp over Http streaming socket closed.");
                return;
            }

            // Listen for new connections again
            listener.BeginAccept(this.ClientConnected, listener);

            // Handle the request in a different thread
            var requestHandlerThread = new Thread(this.HandleRequest) { IsBackground = true };
            requestHandlerThread.Start(workerSocket);
        }

        /// <summary>
        /// Runs on the per-connection thread. Building HttpIncomingRequest can fail in the three
        /// ways caught below, and each closes the socket and ends the thread without a reply.
        /// </summary>
        private void HandleRequest(object threadStartParam)
        {
            var workerSocket = threadStartParam as Socket;
            if (workerSocket == null)
            {
                return;
            }

            HttpIncomingRequest request = null;
            try
            {
                request = new HttpIncomingRequest(workerSocket);
            }
            catch (System.IO.IOException)
            {
                Log.Warn("Media stream connection timed out");
                // The constructor threw, so request is always null here; the socket is closed directly.
                workerSocket.Close();
                return;
            }
            catch (TimeoutException)
            {
                Log.Warn("Accumulated time for reading line timed out");
                workerSocket.Close();
                return;
            }
            catch (FormatException)
            {
                Log.Warn("Not Http call");
                workerSocket.Close();
                return;
            }

            if (this.handler != null)
            {
                Log.Debug("Request handled");

                try
                {
                    this.handler(request);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    // Exceptions that IsNotFatal rejects are not caught here and leave the thread.
                    Log.Warn($"Failed to handle request with path: {request.Path}. Message: {ex.Message}");
                    try
                    {
                        // Sending the error reply can fail too. It is caught so nothing escapes
                        // the thread, because an unhandled exception on any thread ends the
                        // process.
                        SendErrorResponse(request);
                    }
                    catch (Exception sendEx) when (sendEx.IsNotFatal())
                    {
                        Log.Warn("Failed to send error response: {0}", sendEx.Message);
                    }
                }
            }
            else
            {
                // With no handler, every parsed request gets a 500 reply, and a failure here is
                // not caught.
                SendErrorResponse(request);
            }
        }

        /// <summary>
        /// Replies with status 500 and the RTSP-tunnelled content type through the request's own
        /// response, then closes it.
        /// </summary>
        private static void SendErrorResponse(HttpIncomingRequest request)
        {
            var response = request.GetResponse();
            response.StatusCode = "500";
            response.StatusPhrase = "Internal Server Error";
            response.Headers.Add("Content-Type", "application/x-rtsp-tunnelled");
            response.Write();
            response.Close();
        }
    }
}
