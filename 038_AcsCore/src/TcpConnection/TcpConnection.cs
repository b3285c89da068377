/*
 * Wraps one TCP connection, which is either a client that was already accepted in the server role
 * or an outgoing connection opened here, with TLS layered on top when requested. Either Open
 * overload sets tcpClient and networkStream, and also sslStream for HTTPS. After that, every Read
 * and Write goes through GetStream, so the TLS stream takes over once it exists. Failures while
 * opening are rethrown as OpenTcpConnectionException with LogId in the message. LogId is a short
 * tag built from the group and connection Guids; it marks log lines and is rebuilt whenever either
 * Guid changes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using JetBrains.Annotations;

namespace AcsCore.TcpConnection
{
    [PublicAPI]
    public class TcpConnection : ITcpConnection
    {
        /// <summary>
        /// Null until one of the Open overloads assigns it.
        /// </summary>
        private TcpClient tcpClient;
        private NetworkStream networkStream;
        /// <summary>
        /// Stays null for plain connections, which makes GetStream fall back to networkStream.
        /// </summary>
        private SslStream sslStream;

        public TcpConnection(Guid groupId)
        {
            // Each instance starts with a fresh random Id, and SetConnectionId can replace it
            // later.
            Id = Guid.NewGuid();
            GroupId = groupId;

            // Must come after both assignments, because LogId is built from Id and GroupId.
            UpdateLogId();
        }

        public Guid Id { get; private set; }
        public Guid GroupId { get; private set; }
        public string LogId { get; private set; }
        public bool Connected => tcpClient.Connected;

        /// <summary>
        /// Reads and writes networkStream directly, so Open must have run first.
        /// </summary>
        public int ReadTimeout
        {
            get => networkStream.ReadTimeout;
            set => networkStream.ReadTimeout = value;
        }

        public void SetConnectionId(Guid connectionId)
        {
            Id = connectionId;
            // Rebuilds LogId so that later log lines carry the new Id.
            UpdateLogId();
        }

        public void SetGroupId(Guid groupId)
        {
            GroupId = groupId;
            UpdateLogId();
        }

        /// <summary>
        ///     Open connection by accepting an already established TCP Client.
        /// </summary>
        /// <param name="client">TCP Client</param>
        /// <param name="isHttps">HTTPS or not</param>
        /// <param name="certificate">Server certificate to use with HTTPS</param>
        public void Open(TcpClient client, bool isHttps, X509Certificate2 certificate)
        {
            try
            {
                tcpClient = client;
                networkStream = client.GetStream();

                if (isHttps)
                {
                    Log.Debug($"Setting up secure connection {LogId}");
                    sslStream = new SslStream(networkStream);
                    // Performs the server handshake with the given certificate, allows only TLS
                    // 1.2 or 1.3, does not ask the client for a certificate and skips the
                    // revocation check.
                    sslStream.AuthenticateAsServer(certificate, false, SslProtocols.Tls12 | SslProtocols.Tls13, false);
                }
            }
            catch (ArgumentException ex)
            {
                // All three handlers wrap the cause with the same message; the last one catches
                // only exceptions that IsNotFatal accepts.
                throw new OpenTcpConnectionException("Failed to establish connection " + LogId + ", see inner exception.", ex);
            }
            catch (InvalidOperationException ex)
            {
                throw new OpenTcpConnectionException("Failed to establish connection " + LogId + ", see inner exception.", ex);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                throw new OpenTcpConnectionException("Failed to establish connection " + LogId + ", see inner exception.", ex);
            }
        }

        /// <summary>
        ///     Open new TCP connection to remote server (server->client) using the information contained within the ConnectionInfo
        ///     object.
        /// </summary>
        /// <param name="hostConnectionInfo">Connection information object.</param>
        /// <param name="certificateValidationCallback">Certificate validation callback</param>
        public void Open(HostConnectionInfo hostConnectionInfo, RemoteCertificateValidationCallback certificateValidationCallback)
        {
            // Starts empty so that a failure before the address is formatted, such as one in
            // RebindLinkLocalSocket, still produces a usable error message.
            var hostDetails = string.Empty;
            try
            {
                tcpClient = new TcpClient();

                // A local address must be bound before Connect, and this is only tried for
                // link-local hosts that come with an interface id.
                if (IsLinkLocal(hostConnectionInfo.HostName) && !string.IsNullOrEmpty(hostConnectionInfo.InterfaceId))
                {
                    RebindLinkLocalSocket(hostConnectionInfo.InterfaceId);
                }

                var protocol = hostConnectionInfo.IsHttps ? "https" : "http";

                hostDetails = $"{protocol}://{hostConnectionInfo.HostName}:{hostConnectionInfo.Port}";
                Log.Debug($"Setting up connection to remote host {LogId}: {hostDetails}");

                tcpClient.Connect(hostConnectionInfo.HostName, hostConnectionInfo.Port);

                networkStream = tcpClient.GetStream();
                if (hostConnectionInfo.IsHttps)
                {
                    // The callback decides whether the server's certificate is accepted.
                    sslStream = new SslStream(networkStream, false, certificateValidationCallback);
                    Log.Debug($"Authenticating as client {LogId}: {hostDetails}");
                    // SslProtocols.None lets the operating system choose the protocol version, and
                    // the final true turns on the certificate revocation check.
                    sslStream.AuthenticateAsClient(hostConnectionInfo.HostName, null, SslProtocols.None, true);
                }
            }
            catch (ArgumentException ex)
            {
                throw new OpenTcpConnectionException("Failed to open connection " + LogId + ": " + hostDetails + ", see inner exception.", ex);
            }
            catch (InvalidOperationException ex)
            {
                throw new OpenTcpConnectionException("Failed to open connection " + LogId + ": " + hostDetails + ", see inner exception.", ex);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                throw new OpenTcpConnectionException("Failed to open connection " + LogId + ": " + hostDetails + ", see inner exception.", ex);
            }
        }

        public void Close()
        {
            tcpClient.Close();
            Log.Debug($"Closed connection {LogId}.");
        }

        /// <summary>
        /// Read and write calls use whichever stream GetStream returns, so Open must have run
        /// first.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            return GetStream().Read(buffer, offset, count);
        }

        public async Task<int> ReadAsync(byte[] buffer, int offset, int count)
        {
            return await GetStream().ReadAsync(buffer, offset, count);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            GetStream().Write(buffer, offset, count);
        }

        public async Task WriteAsync(byte[] buffer, int offset, int count)
        {
            await GetStream().WriteAsync(buffer, offset, count);
        }

        private void UpdateLogId()
        {
            // Takes the first four characters of each Guid's default string form, so a GroupId
            // starting 3f2a and an Id starting 9c01 give [3f2a :: 9c01].
            LogId = "[" + GroupId.ToString().Substring(0, 4) + " :: " + Id.ToString().Substring(0, 4) + "]";
            Log.Debug($"Log id updated {LogId}");
        }

        private Stream GetStream()
        {
            // TLS is used whenever it was set up; otherwise the bytes go straight over
            // networkStream.
            if (sslStream != null)
            {
                return sslStream;
            }

            return networkStream;
        }

        private static bool IsLinkLocal(string hostname)
        {
            // Hostnames starting with 169.254. (IPv4 link-local) or, ignoring case, fe80: (IPv6
            // link-local) count as link-local, and null gives false.
            return hostname != null && (hostname.StartsWith("169.254.", StringComparison.Ordinal) ||
                hostname.ToLower(CultureInfo.InvariantCulture).StartsWith("fe80:", StringComparison.Ordinal));
        }

        private void RebindLinkLocalSocket(string interfaceId)
        {
            try
            {
                // Finds the interface by an exact, case-sensitive Id; if none matches,
                // networkInterface is null and the address lookup is skipped.
                var networkInterface =
                    NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(candidate =>
                        candidate.Id.Equals(interfaceId, StringComparison.Ordinal));
                // Picks the first IPv4 unicast address on that interface that is not the loopback
                // address, so IPv6 addresses are never chosen here.
                var unicastIpAddressInformation = networkInterface?.GetIPProperties().UnicastAddresses.Where(source =>
                    source.Address.AddressFamily == AddressFamily.InterNetwork).Where(source =>
                    !source.Address.Equals(IPAddress.Loopback)).FirstOrDefault();
                if (unicastIpAddressInformation != null)
                {
                    Log.Debug($"Socket for link-local request rebound.\n(Source address: {unicastIpAddressInformation.Address})");
                    // Port 0 lets the system choose the local port while the source address stays
                    // fixed.
                    tcpClient.Client.Bind(new IPEndPoint(unicastIpAddressInformation.Address, 0));
                }
                else
                {
                    // When nothing is found, the connection goes ahead unbound after this warning,
                    // which names either the interface or the address as missing.
                    Log.Warn($"Socket for link-local request failed to be rebound.\n({(networkInterface == null ? "Network interface" : "Source Address")} not found!)");
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // After logging, the exception is rethrown so that the outer Open handler wraps it
                // in OpenTcpConnectionException.
                Log.Warn($"Failed to open link-local TcpConnection: {ex.Message}");
                throw;
            }
        }
    }
}
