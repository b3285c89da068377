/*
 * Connects a client to a server and fetches server information. Both first probe an ordered list
 * of TCP port attempts until one answers with a compatible product and protocol version.
 * GetServerContactInfoAsync walks the attempts from GetProtocolsToConnectWith, verifies versions
 * through the version facade and decides whether the endpoint is routed via the API gateway.
 * ConnectAsync then logs on over the winning binding, checks the server id, and passes the logon
 * result, the port used and the failed attempts to the session provider. On failure the endpoint
 * being used is disconnected before the exception propagates. ReconnectAsync runs the same connect
 * through one shared throttler at lower priority.
 */
using Telvonex.ClientCommunication.Connection.Exceptions;
using Telvonex.ClientCommunication.Connection.Private.CertificateValidation;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting;
using Telvonex.Remoting.Common;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Extensions.System.Net;
using CA.Core.FeatureToggling;
using CA.Core.FileSystem;
using CA.Core.Text.FormattingTools;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Remoting;
using WindowsClientApi.Common.Versions;
using Telvonex.ClientCommunication.Servers;

namespace Telvonex.ClientCommunication.Connection.Private
{
    /// <summary>
    /// This class is responsible for logon sessions between clients and the server.
    /// In addition, it is responsible for initializing the required <see cref="RemoteUri" />
    /// used by various remoting services e.g. <see cref="ISessionFacade" />
    /// and <see cref="IServerInformationFacade" />.
    /// </summary>
    [SingleInstance]
    internal class SessionInitializerService : ISessionInitializerService
    {
        /// <summary>
        /// First port tried when routing via the API gateway; GetServerContactInfoAsync also marks
        /// any attempt on this port as gateway-routed without probing the gateway endpoint.
        /// </summary>
        private const ushort DefaultApiGatewayPort = 443;
        private static readonly string HttpScheme = "http";
        private static readonly string TcpScheme = "net.tcp";

        /// <summary>
        /// One throttler for the whole single instance, so every ReconnectAsync call is queued
        /// through it at BelowNormal priority.
        /// </summary>
        private readonly TaskThrottler reconnectTaskThrottler = new TaskThrottler(20);

        private readonly ISessionFacade sessionFacade;
        private readonly IVersionFacade versionFacade;
        private readonly IServerInformationFacade serverInformationFacade;
        private readonly ISessionProvider sessionProvider;
        private readonly IFileVersionUtilities fileVersionUtilities;
        private readonly IProtocolVersion protocolVersion;
        private readonly IRemotingClient remotingClient;
        private readonly IServerDefaultValues serverDefaultValues;
        private readonly ICertificateValidatorCreator certificateValidatorCreator;
        private readonly IServicePrincipalNameService servicePrincipalNameService;
        private readonly IDevelopmentFeatures developmentFeatures;
        /// <summary>
        /// Read once in the constructor and sent unchanged with every logon.
        /// </summary>
        private readonly ClientInformationDto clientInformation;
        /// <summary>
        /// Base remoting port from the server defaults; also the port given to service principal
        /// name registration when the contact data has no port.
        /// </summary>
        private readonly int deprecatedHttpPort;
        /// <summary>
        /// Base port plus the TCP offset, e.g. base 8000 and offset 1 give 8001; this is the last
        /// attempt when no explicit port is given.
        /// </summary>
        private readonly int deprecatedTcpPort;
        /// <summary>
        /// Set only when routeViaApiGateway is true and left at 0 otherwise.
        /// </summary>
        private readonly int defaultApiGatewayFallbackPort;
        /// <summary>
        /// Decided once in the constructor; it controls both the attempt list and the gateway flag
        /// put on an explicitly given port.
        /// </summary>
        private readonly bool routeViaApiGateway;

        public SessionInitializerService(
            ISessionFacade sessionFacade,
            IVersionFacade versionFacade,
            IServerInformationFacade serverInformationFacade,
            IClientInformationService clientInformationService,
            ISessionProvider sessionProvider,
            IFileVersionUtilities fileVersionUtilities,
            IProtocolVersion protocolVersion,
            IRemotingClient remotingClient,
            IServerDefaultValues serverDefaultValues,
            ICertificateValidatorCreator certificateValidatorCreator,
            IServicePrincipalNameService servicePrincipalNameService,
            IDevelopmentFeatures developmentFeatures,
            IProductInformation productInformation)
        {
            this.sessionFacade = sessionFacade;
            this.versionFacade = versionFacade;
            this.serverInformationFacade = serverInformationFacade;
            this.sessionProvider = sessionProvider;
            this.fileVersionUtilities = fileVersionUtilities;
            this.protocolVersion = protocolVersion;
            this.remotingClient = remotingClient;
            this.serverDefaultValues = serverDefaultValues;
            this.certificateValidatorCreator = certificateValidatorCreator;
            this.servicePrincipalNameService = servicePrincipalNameService;
            this.developmentFeatures = developmentFeatures;
            deprecatedHttpPort = serverDefaultValues.DefaultRemotingBasePort;
            // Must follow the previous line, since it adds the TCP offset to the base port already
            // stored there.
            deprecatedTcpPort = deprecatedHttpPort + serverDefaultValues.DefaultRemotingTcpPortOffset;
            // The API gateway is the server's reverse proxy, which ACM has not (its server defaults refuse the offset)
            routeViaApiGateway = productInformation.TelvonexProduct != TelvonexProduct.Acm && developmentFeatures.RouteViaApiGateway;
            if (routeViaApiGateway)
            {
                // Example: base 8000 and a fallback offset of 2 would give 8002, tried right after
                // port 443.
                defaultApiGatewayFallbackPort = serverDefaultValues.DefaultRemotingBasePort + serverDefaultValues.ReverseProxyPortFallbackOffset;
            }

            clientInformation = clientInformationService.GetClientInformation();
        }

        public async Task<ISession> ReconnectAsync(ServerContactData serverContactData, ServerId expectedServerId, CancellationToken ct)
        {
            var tcs = new TaskCompletionSource<ISession>();

            // The registration completes the returned task as cancelled as soon as ct fires, even
            // while the throttled connect is still queued; disposing it when the await ends
            // removes the callback.
            using (ct.Register(() => tcs.TrySetCanceled()))
            {
                var task = reconnectTaskThrottler.Run(
                    () => ConnectAsync(serverContactData, expectedServerId, ct),
                    TaskPriority.BelowNormal);

                // Links the throttled task to tcs; because both paths use Try setters, whichever
                // of cancellation or the connect finishes tcs first decides the result.
                tcs.TrySetOutcome(task);

                return await tcs.Task;
            }
        }

        public async Task<ISession> ConnectAsync(ServerContactData serverContactData, ServerId expectedServerId, CancellationToken ct)
        {
            // Declared outside the try so the catch can disconnect it; it stays null while
            // probing, where EnsureCompatibleServerVersionAsync disconnects its own endpoints.
            RemoteUri remoteUri = null;

            try
            {
                // Service principal name registration runs only when the Kerberos toggle is on,
                // the server is not a Remote Access V2 server and the address is not a loopback
                // address.
                if (CA.Core.FeatureToggling.DevelopmentFeatures.EnableKerberos && !serverContactData.IsRemoteAccessV2Server && !IPAddress.IsLoopback(serverContactData.IPAddress))
                {
                    await servicePrincipalNameService.RegisterServicePrincipalNameAsync(serverContactData.Address, serverContactData.Port ?? deprecatedHttpPort);
                }

                // failedAttempts lists each attempt that failed with a CommunicationException
                // before the winning one; it is handed on to the session.
                var (serverContactInfo, failedAttempts) = await GetServerContactInfoAsync(serverContactData, ct);

                var protocolUsed = Converter.ToCommunicationType(serverContactInfo.ProtocolType, serverContactInfo.IsRoutedViaApiGateway);
                var portUsed = serverContactInfo.Port;
                remoteUri = ToRemoteUri(serverContactInfo);

                // The RemoteUri built here is a new one, separate from the endpoint used for the
                // version check.
                var logOnDto = await sessionFacade.LogOnAsync(remoteUri, clientInformation, protocolUsed, ct);
                // A null logon result is reported as a wrong user name or password.
                if (logOnDto == null)
                {
                    throw new CredentialsMismatchException("Invalid username or password", null);
                }
                // Checked after logon so a cancelled connect never yields a session; the catch
                // below then disconnects the logged-on endpoint.
                ct.ThrowIfCancellationRequested();

                // Runs before the session is created, so a wrong or empty server id leaves no
                // session behind and the endpoint is disconnected by the catch.
                ThrowIfServerIdMismatch(expectedServerId, (ServerId)logOnDto.ServerId);

                Asserter.Requires(logOnDto.SessionId != null);
                Log.Info("Logged on to server with id {0} using {1} on port {2}", logOnDto.ServerId, serverContactInfo.ProtocolType, serverContactInfo.Port);

                ISession session;

                try
                {
                    session = sessionProvider.Provide(logOnDto, protocolUsed, portUsed, failedAttempts, remoteUri);
                }
                catch (ObjectDisposedException ex)
                {
                    Log.Warn($"Could not provide session: {ex}");
                    throw new OperationCanceledException("Could not provide session", ex);
                }

                return session;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to connect {0}, {1}", remoteUri, ex.Message);

                if (remoteUri != null)
                {
                    remotingClient.Disconnect(remoteUri);
                }

                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Runs the same probing and version check as ConnectAsync but never logs on; the failed
        /// attempts are discarded.
        /// </summary>
        public async Task<ServerInformationDto> GetServerInformationAsync(ServerContactData serverContactData, ServerId expectedServerId, CancellationToken ct)
        {
            var serverContactInfo = (await GetServerContactInfoAsync(serverContactData, ct)).Item1;
            var serverInformation = await GetServerInformationFromServerAsync(serverContactInfo, ct);
            var serverId = (ServerId)serverInformation.ServerId;

            // Applies the same server id rules as ConnectAsync, so an empty expected id accepts
            // any non-empty id.
            ThrowIfServerIdMismatch(expectedServerId, serverId);

            return serverInformation;
        }

        /// <summary>
        /// Always returns at least one attempt and only TCP attempts, in the order they will be
        /// tried.
        /// </summary>
        private List<ConnectionAttempt> GetProtocolsToConnectWith(ServerContactData serverContactData)
        {
            List<ConnectionAttempt> list = new List<ConnectionAttempt>();
            // An explicit port gives exactly one attempt, flagged for the gateway only when
            // gateway routing is on; no fallback ports are tried.
            if (serverContactData.Port != null)
            {
                list.Add(new ConnectionAttempt(ProtocolType.Tcp, serverContactData.Port.GetValueOrDefault(), routeViaApiGateway));
                return list;
            }

            // Without an explicit port and with routing on, the order is 443, the fallback port,
            // then the TCP base port; with routing off only the TCP base port is tried.
            if (routeViaApiGateway)
            {
                list.Add(new ConnectionAttempt(ProtocolType.Tcp, DefaultApiGatewayPort, true));
                list.Add(new ConnectionAttempt(ProtocolType.Tcp, defaultApiGatewayFallbackPort, true));
            }

            list.Add(new ConnectionAttempt(ProtocolType.Tcp, deprecatedTcpPort, false));

            return list;
        }

        private RemoteUri ToRemoteUri(ServerBindingInfo serverBindingInfo)
        {
            // Any protocol other than HTTP gets the net.tcp scheme.
            var scheme = serverBindingInfo.ProtocolType == ProtocolType.Http ? HttpScheme : TcpScheme;

            var host = serverBindingInfo.Address;
            var port = serverBindingInfo.Port;

            try
            {
                var remoteUri = new UriBuilder(scheme, host, port).Uri;
                // With no credentials in the binding, the current process's default network
                // credentials are used.
                var networkCredential = serverBindingInfo.Credentials ?? CredentialCache.DefaultNetworkCredentials;
                var certificateValidator = certificateValidatorCreator.CreateValidator(
                                                serverBindingInfo.Address,
                                                serverBindingInfo.IsRemoteAccessV2Server,
                                                serverBindingInfo.ProtocolType).GetValidator();

                return new RemoteUri(remoteUri, networkCredential, certificateValidator);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                throw new RemoteAccessNoContactException($"{serverBindingInfo} : {ex}", null);
            }
        }

        /// <summary>
        /// Returns the first binding that passes the version check, together with the attempts that
        /// failed before it.
        /// </summary>
        private async Task<(ServerBindingInfo, List<(CommunicationType, int)>)> GetServerContactInfoAsync(ServerContactData serverContactData, CancellationToken ct)
        {
            var protocolsToTry = GetProtocolsToConnectWith(serverContactData);
            var failedAttempts = new List<(CommunicationType, int)>();

            string protocolPortStr = string.Join(",", protocolsToTry.Select(tuple => $"{tuple.Protocol}:{tuple.Port}"));
            Log.Info($"Connecting to {serverContactData.Address} with [{protocolPortStr}]");
            for (int i = 0; i < protocolsToTry.Count; i++)
            {
                var connectionAttempt = protocolsToTry[i];
                // The last attempt rethrows its error instead of recording it, so the caller sees
                // the final CommunicationException.
                var isLastAttempt = i == protocolsToTry.Count - 1;

                Log.Info("Connecting to {0} with protocol {1} on port {2}", serverContactData.Address, connectionAttempt.Protocol, connectionAttempt.Port);
                try
                {
                    var tcpContactInfo = CreateServerContactInfo(serverContactData, connectionAttempt);

                    // Any exception thrown here other than CommunicationException, such as
                    // CredentialsMismatchException, leaves the loop at once without trying the
                    // remaining ports.
                    await EnsureCompatibleServerVersionAsync(tcpContactInfo, ct);

                    // Ports 443 and the fallback port count as gateway-routed without an HTTP
                    // probe; an explicitly given port 443 is therefore flagged too. Other ports
                    // ask IsApiGatewayAsync.
                    if (connectionAttempt.Port == DefaultApiGatewayPort || connectionAttempt.Port == defaultApiGatewayFallbackPort)
                    {
                        tcpContactInfo.IsRoutedViaApiGateway = true;
                    }
                    else
                    {
                        tcpContactInfo.IsRoutedViaApiGateway = await IsApiGatewayAsync(tcpContactInfo, ct);
                    }

                    return (tcpContactInfo, failedAttempts);
                }
                catch (CommunicationException ex)
                {
                    Log.Debug("Failed to connect {0}", ex);

                    if (isLastAttempt)
                    {
                        throw;
                    }

                    // The gateway flag recorded here is the attempt's planned one, not the probe
                    // result set on the binding above.
                    failedAttempts.Add((Converter.ToCommunicationType(connectionAttempt.Protocol, connectionAttempt.IsRoutedViaApiGateway), connectionAttempt.Port));
                }
            }

            // Not reachable, because the attempt list is never empty and its last attempt either
            // returns or rethrows.
            throw new InvalidOperationException("Should never get here");
        }

        /// <summary>
        /// Throws if the server cannot be reached, refuses the credentials or runs an incompatible
        /// version; on any non-fatal failure the endpoint is disconnected first.
        /// </summary>
        private async Task EnsureCompatibleServerVersionAsync(ServerBindingInfo serverBindingInfo, CancellationToken ct)
        {
            // Built before the try, so an exception from ToRemoteUri propagates without a
            // disconnect.
            var remoteEndPoint = ToRemoteUri(serverBindingInfo);

            try
            {
                var clientFileVersion = GetClientFileVersion();
                var serverFileVersion = await GetServerProductVersionAsync(remoteEndPoint, ct);
                var serverProtocolVersion = await GetServerProtocolVersionAsync(remoteEndPoint, ct);

                Log.Info("Client {0}, protocol version {1} connecting to server {2}, protocol version {3}",
                    clientFileVersion, protocolVersion.Version,
                    serverFileVersion, serverProtocolVersion);

                // For TCP the offset is subtracted to report the base port, e.g. TCP port 8001
                // with offset 1 reports 8000; for HTTP the port is reported as it is.
                var serverPortNumber = serverBindingInfo.ProtocolType == ProtocolType.Http
                    ? serverBindingInfo.Port
                    : serverBindingInfo.Port - serverDefaultValues.DefaultRemotingTcpPortOffset;

                ThrowIfVersionMismatch(
                    serverFileVersion,
                    serverProtocolVersion,
                    clientFileVersion,
                    protocolVersion.Version,
                    serverPortNumber,
                    remoteEndPoint);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to connect {0}, {1}", remoteEndPoint, ex.Message);

                remotingClient.Disconnect(remoteEndPoint);

                // An access-denied error caused by invalid credentials becomes
                // CredentialsMismatchException, keeping the original as its inner exception.
                if (ex is SecurityAccessDeniedException securityAccessDeniedException && securityAccessDeniedException.InnerException is InvalidCredentialException)
                {
                    throw new CredentialsMismatchException("Incorrect user name or password", securityAccessDeniedException);
                }

                // A certificate failure wrapped in a CommunicationException is rethrown unwrapped,
                // so callers see the certificate error directly.
                if (ex is CommunicationException communicationException && communicationException.InnerException is CertificateValidationException certificateValidationException)
                {
                    throw certificateValidationException;
                }

                throw;
            }
        }

        private Version GetClientFileVersion()
        {
            return fileVersionUtilities.GetInfoForEntryAssembly().ToFileVersion();
        }

        /// <summary>
        /// The remoting call runs as a long-running task. A cancellation that did not come from ct,
        /// such as one raised inside the call, becomes CommunicationException so
        /// GetServerContactInfoAsync moves on to the next port.
        /// </summary>
        private async Task<Version> GetServerProductVersionAsync(RemoteUri remoteEndPoint, CancellationToken ct)
        {
            try
            {
                return await LongRunningTask.Run(() => remotingClient.Call(
                    () => versionFacade.ProductVersion,
                    remoteEndPoint,
                    ct), ct);
            }
            catch (OperationCanceledException)
            {
                // When ct itself was cancelled, the caller gets OperationCanceledException rather
                // than a communication error.
                ct.ThrowIfCancellationRequested();
                throw new CommunicationException();
            }
        }

        /// <summary>
        /// Same cancellation rules as GetServerProductVersionAsync, applied to the protocol version
        /// call.
        /// </summary>
        private async Task<Version> GetServerProtocolVersionAsync(RemoteUri remoteEndPoint, CancellationToken ct)
        {
            try
            {
                return await LongRunningTask.Run(() => remotingClient.Call(
                    () => versionFacade.ProtocolVersion,
                    remoteEndPoint,
                    ct), ct);
            }
            catch (OperationCanceledException)
            {
                ct.ThrowIfCancellationRequested();
                throw new CommunicationException();
            }
        }

        /// <summary>
        /// Builds its own RemoteUri from the binding rather than reusing the endpoint from the
        /// version check.
        /// </summary>
        private Task<ServerInformationDto> GetServerInformationFromServerAsync(ServerBindingInfo serverBindingInfo, CancellationToken ct)
        {
            RemoteUri remoteEndPoint = ToRemoteUri(serverBindingInfo);
            return serverInformationFacade.GetServerInformationAsync(remoteEndPoint, ct);
        }

        /// <summary>
        /// Detects a gateway by a GET to the ApiGatewayVersion path over HTTPS on the binding's own
        /// host and port; any success status means a gateway.
        /// </summary>
        private static async Task<bool> IsApiGatewayAsync(ServerBindingInfo serverBindingInfo, CancellationToken ct)
        {
            try
            {
                const string apiGatewayUrl = "https://{0}:{1}/ApiGatewayVersion";
                Log.Info($"Calling API Gateway Version endpoint: {apiGatewayUrl}");
                var versionUri = new Uri(string.Format(CultureInfo.InvariantCulture, apiGatewayUrl, serverBindingInfo.Address, serverBindingInfo.Port));

                var messageHandler = new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = (msg, cert, chain, errs) => true
                };

                using (var httpClient = new HttpClient(messageHandler))
                {
                    var request = new HttpRequestMessage(HttpMethod.Get, versionUri);

                    // A non-success status does not throw; it is logged with its body and returns
                    // false.
                    var response = await httpClient.SendAsync(request, ct);

                    if (!response.IsSuccessStatusCode)
                    {
                        var responseBody = await response.SafeReadResponseAsync(ct);
                        Log.Info($"Failed to call ApiGatewayVersion. Status: '{response.StatusCode}' Reason: '{response.ReasonPhrase}' Body: '{responseBody}'");
                    }

                    return response.IsSuccessStatusCode;
                }
            }
            catch (OperationCanceledException)
            {
                ct.ThrowIfCancellationRequested();
                Log.Info("Calling ApiGatewayVersion endpoint timed out.");
                return false;
            }
            catch (HttpRequestException ex)
            {
                Log.Info($"Exception when calling ApiGatewayVersion: '{ex}'");
                return false;
            }
            finally
            {
                Log.Debug("Called API Gateway Version endpoint.");
            }
        }

        private static void ThrowIfVersionMismatch(
            Version serverFileVersion,
            Version serverProtocolVersion,
            Version clientFileVersion,
            Version clientProtocolVersion,
            int httpPort,
            RemoteUri serverUri)
        {
            // A developer version on either side skips the compatibility check entirely.
            if (AcsVersions.IsAcsDeveloperVersion(serverFileVersion)
                || AcsVersions.IsAcsDeveloperVersion(clientFileVersion))
            {
                return;
            }

            if (!AcsVersions.AreCompatible(
                serverFileVersion,
                serverProtocolVersion,
                clientFileVersion,
                clientProtocolVersion))
            {
                throw new CommunicationProtocolMismatchException(
                    serverFileVersion,
                    serverProtocolVersion,
                    clientFileVersion,
                    clientProtocolVersion,
                    httpPort,
                    serverUri);
            }
        }

        /// <summary>
        /// An empty id from the server always fails, even when nothing was expected; an empty
        /// expected id accepts any non-empty id; otherwise both ids must be equal.
        /// </summary>
        private static void ThrowIfServerIdMismatch(ServerId expected, ServerId actual)
        {
            if (actual == ServerId.Empty)
            {
                Log.Warn("ServerId retrieved from server was empty.");

                throw new ServerIdMismatchException("ServerId was empty");
            }

            if (expected == ServerId.Empty)
            {
                return;
            }

            if (expected != actual)
            {
                var errorMessage = StringFormat.InvariantCulture("ServerId mismatch. Expected ({0}), Actual ({1}).", expected, actual);
                Log.Info(errorMessage);

                throw new ServerIdMismatchException(expected, actual, errorMessage);
            }
        }

        /// <summary>
        /// Combines the server's address, credentials, inventory id and V2 flag with the attempt's
        /// protocol, port and gateway flag; GetServerContactInfoAsync later overwrites the gateway
        /// flag on the result.
        /// </summary>
        private static ServerBindingInfo CreateServerContactInfo(ServerContactData serverContactData, ConnectionAttempt connectionAttempt)
        {
            Log.Debug(
                "Creating contact info for server {0}:{1} using {2} {3}",
                serverContactData.Address,
                connectionAttempt.Port,
                connectionAttempt.Protocol,
                connectionAttempt.IsRoutedViaApiGateway ? "via API gateway." : ".");

            return new ServerBindingInfo(
                connectionAttempt.Protocol,
                serverContactData.IPAddress,
                serverContactData.Address,
                connectionAttempt.Port,
                serverContactData.Credentials,
                serverContactData.InventoryId,
                serverContactData.IsRemoteAccessV2Server,
                connectionAttempt.IsRoutedViaApiGateway);
        }

        /// <summary>
        /// Immutable description of one planned connection try, built only by
        /// GetProtocolsToConnectWith.
        /// </summary>
        private class ConnectionAttempt
        {
            public ConnectionAttempt(ProtocolType protocol, int port, bool isRoutedViaApiGateway)
            {
                Protocol = protocol;
                Port = port;
                IsRoutedViaApiGateway = isRoutedViaApiGateway;
            }

            public ProtocolType Protocol { get; }

            public int Port { get; }

            public bool IsRoutedViaApiGateway { get; }
        }
    }
}
