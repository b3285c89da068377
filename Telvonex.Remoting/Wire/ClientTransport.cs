using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Wire
{
    /// <summary>
    /// Sends one request to a server and reads its response over a TLS connection of its own
    /// (scheme net.tcp). The server's certificate is checked by the uri's
    /// <see cref="CustomCertificateValidator"/>; failures surface as <see cref="CommunicationException"/>,
    /// with the validator's own exception as the inner exception when it refused, and a server that can't be
    /// reached as <see cref="EndpointNotFoundException"/> (what the log-on and the server list tell "no contact" by).
    /// </summary>
    internal static class ClientTransport
    {
        public const string TcpScheme = "net.tcp";

        public static async Task<RemoteResponse> SendAsync(RemoteUri uri, RemoteRequest request, CancellationToken ct)
        {
            if (!string.Equals(uri.Scheme, TcpScheme, StringComparison.OrdinalIgnoreCase))
            {
                throw new CommunicationException($"No transport for scheme '{uri.Scheme}' ({uri})");
            }

            var credentials = uri.Credentials;
            request.UserName = credentials?.UserName;
            request.Password = credentials?.Password;
            request.Domain = credentials?.Domain;

            using (var tcpClient = new TcpClient())
            using (ct.Register(() => tcpClient.Close()))
            {
                try
                {
                    await tcpClient.ConnectAsync(uri.Host, uri.Port).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    ct.ThrowIfCancellationRequested();
                    throw new EndpointNotFoundException($"Could not connect to {uri.Host}:{uri.Port}: {ex.Message}", ex);
                }

                Exception validatorException = null;
                var endPoint = new DnsEndPoint(uri.Host, uri.Port);
                RemoteCertificateValidationCallback validate = (sender, certificate, chain, errors) =>
                {
                    try
                    {
                        return uri.CustomCertificateValidator != null
                            ? uri.CustomCertificateValidator(certificate, errors, chain, endPoint)
                            : errors == SslPolicyErrors.None;
                    }
                    catch (Exception ex)
                    {
                        validatorException = ex;
                        throw;
                    }
                };

                using (var ssl = new SslStream(tcpClient.GetStream(), false, validate))
                {
                    try
                    {
                        await ssl.AuthenticateAsClientAsync(uri.Host, null, SslProtocols.Tls12, false).ConfigureAwait(false);
                    }
                    catch (Exception ex) when (!(ex is OutOfMemoryException))
                    {
                        ct.ThrowIfCancellationRequested();
                        throw new CommunicationException($"TLS with {endPoint} failed: {(validatorException ?? ex).Message}", validatorException ?? ex);
                    }

                    try
                    {
                        await Framing.WriteAsync(ssl, request, ct).ConfigureAwait(false);
                        return await Framing.ReadAsync<RemoteResponse>(ssl, ct).ConfigureAwait(false);
                    }
                    catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException || ex is SocketException)
                    {
                        ct.ThrowIfCancellationRequested();
                        throw new CommunicationException($"Connection to {endPoint} failed: {ex.Message}", ex);
                    }
                }
            }
        }
    }
}
