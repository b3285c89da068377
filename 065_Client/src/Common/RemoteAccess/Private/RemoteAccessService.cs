/*
 * Connects this client to registered remote servers through a local proxy and reports which of
 * those servers can be reached. Both public async paths build token credentials from the stored
 * account settings and fetch the client data blob, which holds the client certificate and the
 * registered servers. They then probe servers through the device signal channel service, and a
 * server counts as available when that lookup returns. Listing probes every registered server at
 * once through a shared throttler and keeps the successes. Connecting probes one server, hands the
 * credentials to the web service credentials service and opens two proxy tunnels. Usage data,
 * relay prevention and both events are delegated to the usage monitor service.
 */
namespace Client.Common.RemoteAccess.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Connection;
    using Telvonex.ClientCommunication.Connection.Exceptions;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Text;
    using Telvonex.Core.Threading;
    using Telvonex.RemoteAccess;
    using Telvonex.RemoteAccess.Connection;
    using Telvonex.RemoteAccess.Proxy;
    using Telvonex.RemoteAccess.Signing;
    using Telvonex.Web;
    using Telvonex.Web.DeviceSignalChannel;
    using Telvonex.Web.OAuth;

    using CA.Core.RemoteAccess;
    using CA.Core.RemoteAccess.RemoteStorage;

    using Client.Configuration.Application.MyTelvonex;

    /// <summary>
    /// Client implementation of the <see cref="IRemoteAccessService"/> and
    /// <see cref="IRemoteAccessProxyConnectService"/> interfaces.
    /// </summary>
    [SingleInstance]
    internal class RemoteAccessService :
        IRemoteAccessService,
        IRemoteAccessProxyConnectService
    {
        /// <summary>
        /// TCP connection timeout.
        /// </summary>
        private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(45);

        /// <summary>
        /// Used twice per tunnel: as the domain argument to the proxy service and as the last label
        /// of the host in the CONNECT request line.
        /// </summary>
        private static readonly string ProxyDomain = "remoting";
        /// <summary>
        /// Target port written after the host in the CONNECT line of the tunnel reported as the
        /// shared port.
        /// </summary>
        private static readonly int RelativeTcpPort = 2;
        /// <summary>
        /// Target port written into the CONNECT line of the second tunnel, reported as the
        /// streaming port.
        /// </summary>
        private static int RelativeStreamingPort => 0;

        private readonly IRemoteAccessProxyService remoteAccessProxyService;
        private readonly IHashCalculator hashCalculator;
        private readonly IRemoteDataStorageService remoteDataStorageService;
        private readonly IAcsWebServiceCredentialsService webServiceCredentialsService;
        private readonly IDeviceSignalChannelService deviceSignalChannelService;
        private readonly IMyTelvonexSettingsService myTelvonexSettingsService;
        /// <summary>
        /// One throttler per service instance, so availability probes from overlapping server
        /// listings all pass through the same instance.
        /// </summary>
        private readonly TaskThrottler taskThrottler = new TaskThrottler(10);
        /// <summary>
        /// Backs both events, the usage queries and the relay prevention check; this class keeps no
        /// usage state of its own.
        /// </summary>
        private readonly IUsageMonitorService usageMonitorService;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteAccessService"/> class.
        /// </summary>
        /// <param name="remoteAccessProxyService">
        /// The service to enable secure remote access to an PribeVo service.
        /// </param>
        /// <param name="hashCalculator">
        /// The cryptographic hash service to verify secure remote access
        /// parameters from a client.
        /// </param>
        /// <param name="remoteDataStorageService">
        /// The service to retrieve secure remote storage information.
        /// </param>
        /// <param name="webServiceCredentialsService">
        /// The credentials service to use client credentials for web services.
        /// </param>
        /// <param name="deviceSignalChannelService">The device signaling channel service.</param>
        /// <param name="myTelvonexSettingsService">The my Telvonex settings service.</param>
        /// <param name="usageMonitorService">The usage monitor service.</param>
        public RemoteAccessService(
            IRemoteAccessProxyService remoteAccessProxyService,
            IHashCalculator hashCalculator,
            IRemoteDataStorageService remoteDataStorageService,
            IAcsWebServiceCredentialsService webServiceCredentialsService,
            IDeviceSignalChannelService deviceSignalChannelService,
            IMyTelvonexSettingsService myTelvonexSettingsService,
            IUsageMonitorService usageMonitorService)
        {
            this.remoteAccessProxyService = remoteAccessProxyService;
            this.hashCalculator = hashCalculator;
            this.remoteDataStorageService = remoteDataStorageService;
            this.webServiceCredentialsService = webServiceCredentialsService;
            this.deviceSignalChannelService = deviceSignalChannelService;
            this.myTelvonexSettingsService = myTelvonexSettingsService;
            this.usageMonitorService = usageMonitorService;
        }

        #region IRemoteAccessService Members

        /// <summary>
        /// Event emitted when new <see cref="RemoteAccessUsage"/> data is available.
        /// </summary>
        public event EventHandler<RemoteAccessUsageEventArgs> RemoteAccessUsageUpdated
        {
            // Handlers go straight onto the usage monitor's event, so subscribers receive whatever
            // sender the monitor passes when it raises it.
            add
            {
                this.usageMonitorService.RemoteAccessUsageUpdated += value;
            }

            // Removal only works with a delegate equal to one that was added, following normal
            // delegate equality.
            remove
            {
                this.usageMonitorService.RemoteAccessUsageUpdated -= value;
            }
        }

        /// <summary>
        /// Event emitted when a remote connection is prevented
        /// </summary>
        public event EventHandler<ServersChangedEventArgs> RelayPrevented
        {
            // Same forwarding as the usage event, and the sender is likewise supplied by the usage
            // monitor.
            add
            {
                this.usageMonitorService.RelayPrevented += value;
            }

            remove
            {
                this.usageMonitorService.RelayPrevented -= value;
            }
        }

        /// <summary>
        /// Gets latest Remote Access usage.
        /// </summary>
        /// <returns>
        /// Latest or default Remote Access usage.
        /// </returns>
        public RemoteAccessUsage GetRemoteAccessUsage()
        {
            return this.usageMonitorService.GetCurrentUsage();
        }

        /// <summary>
        /// Gets the available remote access servers.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>
        /// The <see cref="IReadOnlyList{T}">collection</see> of
        /// remote access servers.
        /// </returns>
        public async Task<IReadOnlyList<RemoteAccessServer>> GetServersAsync(CancellationToken token)
        {
            // The linked source cancels when the caller's token cancels or after 45 seconds,
            // whichever comes first. It is disposed when the using block ends, so all awaited work
            // stays inside it.
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                cts.CancelAfter(ConnectTimeout);

                CancellationToken ct = cts.Token;
                try
                {
                    Log.Info($"Getting remote servers ...");
                    // Null when no account is stored. Listing then returns an empty list, whereas
                    // ConnectAsync throws in the same case.
                    var clientCredentials = this.TryGetClientCredentials();
                    if (clientCredentials == null)
                    {
                        Log.Info("No MyTelvonex account");
                        return new List<RemoteAccessServer>();
                    }

                    // Throws OperationCanceledException on timeout or caller cancellation, because
                    // cancellation inside an availability probe is rethrown.
                    IReadOnlyList<RemoteAccessServer> remoteAccessServers =
                        await this.GetRemoteServersAsync(clientCredentials, ct);

                    Log.Info($"There are {remoteAccessServers.Count} available remote servers.");
                    return remoteAccessServers;
                }
                catch (RemoteStorageException e) when (e.InnerException is InvalidCredentialsWebException)
                {
                    // Only storage failures whose inner exception is an invalid-credentials web
                    // error reach here. They are rethrown as a credentials exception, kept apart
                    // from the no-contact case below.
                    Log.Warn($"Invalid credentials, {e.Message}");
                    throw new InvalidMyTelvonexCredentialsException("Invalid credentials", e);
                }
                catch (RemoteStorageException e) when (e.InnerException is NoContactWebException
                    || e.InnerException is TelvonexWebProtocolException)
                {
                    // Both a missing connection and a protocol error from the web layer map to the
                    // same no-contact exception.
                    Log.Warn($"No contact with Telvonex, {e.Message}");
                    throw new NoContactException("No contact with Telvonex", e);
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    // The filter matches only while the caller's token is not cancelled, so this
                    // case is the 45-second timeout. A cancellation requested by the caller skips
                    // this catch and goes on to the last filter.
                    Log.Warn("Timeout while connecting with Telvonex");
                    throw new NoContactException("Timeout while connecting to with Telvonex", null);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    // Any other non-fatal failure returns an empty list, the same result as having
                    // no account stored.
                    Log.Warn($"Failed to get remote servers {e}");
                    return new List<RemoteAccessServer>();
                }
            }
        }

        /// <summary>Checks whether a server is prevented from being connected.</summary>
        /// <param name="address">Server address.</param>
        /// <returns>True, if it is prevented.</returns>
        public bool IsRelayPrevented(string address)
        {
            return this.usageMonitorService.IsRelayPrevented(address);
        }

        /// <summary>
        /// Returns true if the system supports remote access.
        /// </summary>
        /// <returns>True, if supported, otherwise false.</returns>
        public bool IsSupportedVersion()
        {
            // Returns true unconditionally; no version check is made here.
            return true;
        }

        /// <summary>
        /// Start an asynchronous update of the remote access usage information.
        /// </summary>
        /// <param name="ct">This may not be used. </param>
        /// <returns>The task.</returns>
        public Task UpdateRmrUsageDataAsync(CancellationToken ct)
        {
            return this.usageMonitorService.GetUpdatedUsageAsync();
        }

        #endregion

        #region IRemoteAccessProxyConnectService Members

        /// <summary>
        /// Two tokens with separate roles: token, together with the 45-second timeout, bounds the
        /// setup steps, while clientCancellationToken is passed only to the two EnableProxy calls.
        /// </summary>
        public async Task<RemoteAccessPorts> ConnectAsync(
            string remoteAddress,
            CancellationToken clientCancellationToken,
            CancellationToken token)
        {
            Log.Debug($"Start remote access client proxy for {remoteAddress} ...");
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                cts.CancelAfter(ConnectTimeout);
                CancellationToken ct = cts.Token;
                try
                {
                    // This refresh receives no token, so the timeout does not bound it. The
                    // returned usage is only logged.
                    RemoteAccessUsage remoteAccessUsage = await this.usageMonitorService.GetUpdatedUsageAsync();
                    Log.Debug($"{remoteAccessUsage.DataLeft}, {remoteAccessUsage.ServiceLevel}");

                    var clientCredentials = this.TryGetClientCredentials();
                    if (clientCredentials == null)
                    {
                        Log.Warn("No MyTelvonex account");
                        // This exception is caught by the first catch below, which logs it and
                        // rethrows it unchanged.
                        throw new MyTelvonexCredentialsMismatchException("No MyTelvonex account", null);
                    }

                    // Returns the Id of the stored server entry that matched remoteAddress, so on
                    // success clientId equals remoteAddress.
                    var clientId = await this.PrepareClientAccessAsync(remoteAddress, clientCredentials, ct);

                    // The hash of the server id is embedded in both CONNECT host names, next to
                    // the id itself.
                    var hash = this.hashCalculator.ComputeHash(clientId ?? "");
                    var sharedPort = EnableProxy(clientId, RelativeTcpPort, hash, clientCancellationToken);

                    var streamingPort = EnableProxy(clientId, RelativeStreamingPort, hash, clientCancellationToken);

                    // The shared port comes first and the streaming port second, matching the
                    // order in which the tunnels were opened.
                    var remoteAccessPorts = new RemoteAccessPorts(sharedPort, streamingPort);
                    Log.Debug($"Started remote access client proxy for {remoteAddress} => {remoteAccessPorts}");

                    return remoteAccessPorts;
                }
                catch (MyTelvonexCredentialsMismatchException e)
                {
                    // Catch order matters: each specific case sits above the final general catch,
                    // which would otherwise wrap it into EndpointNotFoundException.
                    Log.Warn($"Invalid credentials, {e.Message}");
                    throw;
                }
                catch (RemoteStorageException e) when (e.InnerException is InvalidCredentialsWebException)
                {
                    // Invalid stored credentials become the same mismatch exception thrown for a
                    // missing account, so callers handle both cases alike.
                    Log.Warn($"Invalid credentials, {e.Message}");
                    throw new MyTelvonexCredentialsMismatchException("Invalid credentials", e);
                }
                catch (RemoteStorageException e) when (e.InnerException is NoContactWebException)
                {
                    Log.Warn($"No contact with Telvonex, {e.Message}");
                    throw new RemoteAccessNoContactException("No contact with Telvonex", e);
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    // A timeout that the caller did not request becomes a no-contact exception
                    // with a TimeoutException as its inner exception.
                    Log.Warn("Timeout cancel while connecting");
                    throw new RemoteAccessNoContactException(
                        "Failed to connect", new TimeoutException());
                }
                catch (OperationCanceledException)
                {
                    // Cancellation requested through the caller's token is passed on unchanged.
                    Log.Debug("Normal cancellation");
                    throw;
                }
                catch (EndpointNotFoundException)
                {
                    // An unregistered or unavailable server, reported by PrepareClientAccessAsync,
                    // passes through unchanged.
                    Log.Warn($"Failed to connect to {remoteAddress}");
                    throw;
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to start remote access {e}");
                    // Every other non-fatal failure surfaces as EndpointNotFoundException carrying
                    // the address, with the original failure kept as the inner exception.
                    throw new EndpointNotFoundException("Failed to connect remote access to: " + remoteAddress, e);
                }
            }
        }

        private int EnableProxy(string serverId, int targetPort, string hash, CancellationToken clientCancellationToken)
        {
            // The request line ends with an empty line (\r\n\r\n), which closes the HTTP header
            // block, so the proxy receives a complete CONNECT request with no headers.
            return this.remoteAccessProxyService.EnableProxy(
                0,
                ProxyDomain,
                Txt.I($"CONNECT https://{serverId}.{hash}.{ProxyDomain}:{targetPort} HTTP/1.0\r\n\r\n"),
                clientCancellationToken);
        }

        /// <summary>
        /// Prepare client operation for remote access. Check remote client access,
        /// store network credentials and store the client certificate.
        /// </summary>
        /// <param name="address">The remote server address.</param>
        /// <param name="clientCredentials">
        /// The client credentials for remote services.
        /// </param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The client identifier.</returns>
        /// <exception cref="RemoteAccessException">
        /// The client certificate in the remote storage is null.
        /// </exception>
        private async Task<string> PrepareClientAccessAsync(
            string address,
            TokenCredentials clientCredentials,
            CancellationToken ct)
        {
            // The blob is fetched again on every connect; nothing is cached between calls.
            var clientData = await this.GetStoredClientBlobAsync(clientCredentials, ct);
            Log.Debug("Got blob");

            var clientCertificate = clientData.ClientCertificate;
            if (clientCertificate == null)
            {
                throw new RemoteAccessException("Invalid or null client certificate in blob", null);
            }

            Log.Info($"Using client Certificate {clientCertificate.Thumbprint}");

            // Matches the address against Id, not ServerId, and takes the first entry if several
            // share that Id.
            var serverInfo = clientData.ServerInfos.FirstOrDefault(si => si.Id == address);

            if (serverInfo == null)
            {
                // Both lookup failures throw EndpointNotFoundException, which ConnectAsync
                // rethrows as it is.
                throw new EndpointNotFoundException("Remote server not registered: " + address);
            }

            Log.Debug($"Checking if {serverInfo.Id} is available ...");
            var available = await this.GetIsAvailableAsync(
                serverInfo.Id,
                clientCertificate,
                clientCredentials,
                ct);

            if (!available)
            {
                throw new EndpointNotFoundException("Remote server is not available: " + address);
            }

            Log.Debug($"Remote {serverInfo.Id} is available");

            // Credentials are stored only after the availability check passes, so a failed connect
            // leaves earlier stored values as they were.
            this.webServiceCredentialsService.Set(
                clientCredentials,
                clientCertificate,
                clientData.ServerInfos);

            return serverInfo.Id;
        }

        private async Task<IReadOnlyList<RemoteAccessServer>> GetRemoteServersAsync(
            TokenCredentials clientCredentials,
            CancellationToken ct)
        {
            Log.Debug("Getting remote servers data blob ...");
            var clientData = await this.GetStoredClientBlobAsync(clientCredentials, ct);
            Log.Debug("Got blob");

            var clientCertificate = clientData.ClientCertificate;
            if (clientCertificate == null)
            {
                throw new RemoteAccessException("Invalid or null client certificate in blob", null);
            }

            Log.Info($"Using client Certificate {clientCertificate.Thumbprint}");

            // Get all servers availability status and only add available servers to the result.
            var serverAvailabilityList =
                new List<KeyValuePair<RemoteStorageServerInfo, Task<bool>>>();

            // Every probe is started before any is awaited. Each lambda captures its own info,
            // because a foreach loop variable is fresh on each iteration.
            foreach (RemoteStorageServerInfo info in clientData.ServerInfos)
            {
                serverAvailabilityList.Add(
                    new KeyValuePair<RemoteStorageServerInfo, Task<bool>>(
                        info,
                        this.taskThrottler.Run(
                            () => this.GetIsAvailableAsync(
                                info.Id, clientCertificate, clientCredentials, ct))));
            }

            // Waits for all probes to finish. Probes turn non-fatal failures into false but
            // rethrow cancellation, so a timeout makes this await throw instead of marking servers
            // unavailable.
            await Task.WhenAll(serverAvailabilityList.Select(kvp => kvp.Value));

            // Result does not block here because every task has completed. Example: three
            // registered servers probing true, false, true give two servers, in blob order.
            var availableServers = serverAvailabilityList
                .Where(kvp => kvp.Value.Result)
                .Select(kvp => RemoteAccessServerConverter.ToRemoteAccessServer(kvp.Key))
                .ToList();

            Log.Debug(
                $"There are {clientData.ServerInfos.Count} registered" +
                $" and {availableServers.Count} available servers.");
            return availableServers;
        }

        /// <summary>
        /// Availability means only that the signal channel lookup returned without an exception.
        /// The endpoint it yields is logged and not used further.
        /// </summary>
        private async Task<bool> GetIsAvailableAsync(
            string remoteId,
            System.Security.Cryptography.X509Certificates.X509Certificate2 clientCertificate,
            TokenCredentials clientCredentials,
            CancellationToken ct)
        {
            Log.Debug($"Checking if {remoteId} is available ...");
            try
            {
                var remoteSerialNumber = new DeviceSerialNumber(remoteId);
                var credentials = new WebServiceCredentials(clientCertificate, clientCredentials);
                var info = await this.deviceSignalChannelService.GetDeviceSignalChannelAsync(
                    remoteSerialNumber,
                    credentials.Certificate,
                    credentials.TokenCredentials,
                    ct);
                var endpoint = info.SignalServerEndpoint;
                Log.Debug($"Server {remoteId}, is using signal server {endpoint}");

                return true;
            }
            catch (UnauthorizedException unauthorized)
            {
                // Both rejection by the server and a server error produce false. The first is
                // logged as a warning, the second only at debug level.
                Log.Warn($"Server not available {remoteId}, {unauthorized.Message}");
            }
            catch (ServerErrorException serverFault)
            {
                Log.Debug($"Server not available {remoteId}, {serverFault.Message}");
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown rather than reported as unavailable, so a timeout or
                // caller cancellation ends the whole operation.
                Log.Debug("Canceled");
                throw;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Any other non-fatal error also counts as unavailable, and the full exception is
                // logged.
                Log.Warn($"Server not available {remoteId}, {e}");
            }

            return false;
        }

        private async Task<ClientData> GetStoredClientBlobAsync(
            TokenCredentials clientTokenCredentials,
            CancellationToken ct)
        {
            // Each call goes to remote storage. Failures from it propagate to the public methods,
            // which map the storage exceptions.
            var clientData = await this.remoteDataStorageService.GetClientDataAsync(
                clientTokenCredentials, ct);

            Log.Debug($"Remote servers count: {clientData.ServerInfos.Count}");

            // Logs one line per registered server, showing its Id, name and server id.
            foreach (var serverInfo in clientData.ServerInfos)
            {
                Log.Debug(
                    $"   Id {serverInfo.Id}, Name: {serverInfo.FriendlyName}, ServerId: {serverInfo.ServerId}");
            }

            return clientData;
        }

        private TokenCredentials TryGetClientCredentials()
        {
            // Null means no account is stored, and the method then returns null.
            var myTelvonexAccount = this.myTelvonexSettingsService.TryGetMyTelvonexAccount();

            if (myTelvonexAccount != null)
            {
                // The account's identifier and shared secret form the client credentials, which
                // are then wrapped with the account's token and secret.
                var clientCredentials = new ClientCredentials(
                    myTelvonexAccount.Identifier, myTelvonexAccount.SharedSecret);
                return new TokenCredentials(
                    myTelvonexAccount.Token, myTelvonexAccount.Secret, clientCredentials);
            }

            return null;
        }

        #endregion
    }
}
