/*
 * Keeps one listener per instance and an accept loop that tracks each accepted connection and
 * raises ConnectionOpened for it. TryOpen builds the listener through the injected factory, starts
 * it and arms the first asynchronous accept. From then on, each OpenConnection callback arms the
 * next accept before finishing its own. Accepted connections are kept by Id, and syncRoot with
 * isClosing stops a late accept from being added while Close tears connections down.
 */
namespace AcsCore.ProxyEndpointListener
{
    using System;
    using System.Collections.Concurrent;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using AcsCore.TcpConnection;

    public class ProxyEndpointConnectionHandler : IProxyEndpointConnectionHandler
    {
        private const string EndpointUrl = "https://{0}:{1}";
        /// <summary>
        /// Set on each accepted connection before ConnectionOpened fires, so handlers already see
        /// the 30 second read timeout.
        /// </summary>
        private const int StreamReadTimeoutMilliseconds = 30000;

        private readonly Func<Guid, X509Certificate2, string, int, IProxyEndpointListener> tcpListenerProvider;
        private readonly ConcurrentDictionary<Guid, ITcpConnection> tcpConnections = new ConcurrentDictionary<Guid, ITcpConnection>();
        private readonly object syncRoot = new object();
        /// <summary>
        /// Null until an open succeeds and reset to null after any failed open, so it also serves
        /// as the already-open flag TryOpen checks.
        /// </summary>
        private IProxyEndpointListener tcpListener;
        /// <summary>
        /// Set by Close; any accept that completes afterwards is neither tracked nor announced.
        /// </summary>
        private bool isClosing = false;
        private Guid endpointId;

        public ProxyEndpointConnectionHandler(Func<Guid, X509Certificate2, string, int, IProxyEndpointListener> tcpListenerProvider)
        {
            this.tcpListenerProvider = tcpListenerProvider;
        }

        public event EventHandler<ConnectionOpenedEventArgs> ConnectionOpened;

        public string Address { get; private set; }

        /// <summary>
        /// With a listener already present this returns true without using the new arguments, so a
        /// second call cannot move the endpoint to another host or port.
        /// </summary>
        public bool TryOpen(Guid id, X509Certificate2 certificate, string hostName, int portNumber)
        {
            if (tcpListener != null)
            {
                Log.Debug($"Tcp listener already open at {Address}");
                return true;
            }

            // Lowercased only for the special-name check; the factory and Address get hostName
            // unchanged.
            var hostNameLower = hostName.ToLower(CultureInfo.InvariantCulture);

            try
            {
                // The special names skip DNS because the listener maps them to loopback or any
                // address. A name that does not resolve makes GetHostEntry throw, which the catch
                // blocks below report as a failed open.
                if (hostNameLower != "localhost" && hostNameLower != "loopback" && hostNameLower != "any" && Dns.GetHostEntry(hostName).AddressList?.Length < 1)
                {
                    Log.Warn($"Failed to resolve hostname ({hostName}) when opening tcp listener.");
                    return false;
                }

                tcpListener = tcpListenerProvider(id, certificate, hostName, portNumber);
                tcpListener.Start();
                tcpListener.BeginAcceptTcpConnection(OpenConnection, tcpListener);
                endpointId = id;
            }
            catch (SocketException e)
            {
                Log.Warn($"A socket exception occurred while opening tcp listener: {e.ErrorCode}, {e.Message}");
                // Clearing the field lets a later TryOpen call try again instead of treating the
                // endpoint as open.
                tcpListener = null;
                return false;
            }
            catch (InvalidOperationException e)
            {
                Log.Warn($"Failed to open endpoint: {e.Message}");
                tcpListener = null;
                return false;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to open tcp listener: {e.Message}");
                tcpListener = null;
                return false;
            }

            Address = string.Format(CultureInfo.InvariantCulture, EndpointUrl, hostName, tcpListener.Port);
            Log.Debug($"Tcp listener opened for endpoint {endpointId} at {Address}");

            return true;
        }

        public void Close()
        {
            // Runs on a background task, so Close returns before the listener and connections are
            // actually shut.
            Task.Run(() =>
                {
                    try
                    {
                        // Set before Stop so that accept callbacks finishing during shutdown skip
                        // adding their connection.
                        isClosing = true;
                        tcpListener.Stop();

                        Log.Debug($"Tcp listener stopped for endpoint {endpointId} at {Address}");

                        CloseAllConnections();
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        Log.Warn($"An error occurred while closing tcp listener for endpoint {endpointId} at {Address}: {e.Message}");
                    }
                })
                .FailOnFaulted();
        }

        public void CloseAllConnections()
        {
            lock (syncRoot)
            {
                // Iterates a snapshot because CloseConnection removes entries during the loop;
                // holding syncRoot keeps OpenConnection from adding a connection meanwhile.
                foreach (var tcpConnection in tcpConnections.Values.ToList())
                {
                    CloseConnection(tcpConnection);
                }
            }
        }

        public void CloseConnection(ITcpConnection tcpConnection)
        {
            // The entry is removed even when the connection is already down, but only a connected
            // one is closed and logged, with the count taken after removal.
            tcpConnections.TryRemove(tcpConnection.Id, out _);

            if (tcpConnection.Connected)
            {
                tcpConnection.Close();

                Log.Debug($"Closed connection {tcpConnection.LogId} ({tcpConnections.Count} connections open)");
            }
        }

        private void OpenConnection(IAsyncResult result)
        {
            // Both null and false return here without re-arming, which ends the accept loop once
            // the listener is unbound.
            if (tcpListener.ServerIsBound != true)
            {
                return;
            }

            try
            {
                // Arming the next accept before ending this one means a slow or failing connection
                // setup in EndAcceptTcpConnection does not stop later clients from being accepted.
                tcpListener.BeginAcceptTcpConnection(OpenConnection, tcpListener);
                var tcpConnection = tcpListener.EndAcceptTcpConnection(result);

                lock (syncRoot)
                {
                    if (isClosing)
                    {
                        return;
                    }

                    // A duplicate Id is only logged; that connection still gets the timeout and
                    // the event.
                    if (!tcpConnections.TryAdd(tcpConnection.Id, tcpConnection))
                    {
                        Log.Warn($"Failed to add tcp connection to dictionary {tcpConnection.Id}");
                    }

                    Log.Debug($"Connection established {tcpConnection.LogId} ({tcpConnections.Count} open)");
                }

                tcpConnection.ReadTimeout = StreamReadTimeoutMilliseconds;
                // Raised outside the lock so subscriber work does not hold up other accepts or
                // CloseAllConnections.
                RaiseConnectionOpenedEvent(tcpConnection);
            }
            catch (ObjectDisposedException)
            {
                Log.Warn($"Tcp listener for endpoint {endpointId} has been closed.");
            }
            catch (OpenTcpConnectionException e)
            {
                Log.Warn($"Failed connection attempt on endpoint {endpointId}: {e.Message}" + Environment.NewLine +
                         $"Inner: {e.InnerException?.Message}");
            }
            catch (InvalidOperationException e)
            {
                Log.Warn($"Failed connection attempt on endpoint {endpointId}: {e.Message}");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed connection attempt on endpoint {endpointId}: {e.Message}");
            }
            catch (NullReferenceException e)
            {
                Log.Warn($"Failed connection attempt on endpoint {endpointId}: {e.Message}");
            }
        }

        private void RaiseConnectionOpenedEvent(ITcpConnection tcpConnection)
        {
            var connectionOpenedEventArgs = new ConnectionOpenedEventArgs(tcpConnection);
            // Handlers run synchronously on the accept callback's thread; with no subscribers the
            // connection is still tracked.
            ConnectionOpened?.Invoke(this, connectionOpenedEventArgs);
        }
    }
}
