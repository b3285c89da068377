/*
 * Logs the client on to and off from remote servers, turning every connection outcome into a
 * LogOnResult. A single-server log on goes through LogOnInternalAsync. It reuses a matching
 * connected server or builds a new connection and connects it through ConnectAsync, which maps
 * exception types to result codes. It then registers the connection, starts its caches and checks
 * the licence, first starting a proxy target for remote-access-v2 servers, whose ports replace the
 * requested ones. List log ons report each result through IPartialResult and try one server per
 * user name first, so a credentials mismatch fails the rest without contacting them. Log on tasks
 * are tracked and linked to a shared cancellation source, so TryLogOffAllAsync can cancel and
 * await them before choosing which servers to log off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Connection.EntraId;
using Telvonex.ClientCommunication.Connection.Exceptions;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Text;
using Telvonex.Firmware;
using Telvonex.Net;
using Telvonex.Net.Cookie;
using Telvonex.Net.Dns;
using Telvonex.Remoting.Common;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.ApplicationSettings;
using CA.Core.Common;
using CA.Core.Telemetering;
using Client.Application.LogOn.Services;
using Client.Application.ServerDiscovery;
using Client.Common.RemoteAccessV2;
using Client.Common.SecureRemoteAccessV2.SignIn;
using Client.Common.Settings;
using Client.DeviceWeb;
using Client.Properties;
using JetBrains.Annotations;
using WindowsClientApi.Common.Remoting;
using Client.Common.SecureRemoteAccessV2.Private;
using Client.Common.SecureRemoteAccessV2.Proxy.Private;
using CommunicationException = System.ServiceModel.CommunicationException;

namespace Client.Application.LogOn.Private;

[SingleInstance]
internal class LogOnService : ILogOnService
{
    /// <summary>
    /// Concurrency level of logOnThrottler: at most this many throttled log ons (list entries and
    /// retries) run at once, and further ones wait in the throttler.
    /// </summary>
    private const int LogOnConcurrencyLevel = 15;

    private readonly IUserSettingsService userSettingsService;
    private readonly IRemoteServerConnectionService remoteServerConnectionService;
    /// <summary>
    /// Builds a fresh connection object from connect data; it is only called when
    /// TryGetRemoteServerConnection finds no matching connected server.
    /// </summary>
    private readonly Func<ServerConnectData, IRemoteServerConnection> serverConnectionProvider;
    private readonly TaskThrottler logOnThrottler = new(LogOnConcurrencyLevel);
    private readonly ICacheInitializer cacheInitializer;
    private readonly IPendingClientJobService pendingClientJobService;
    private readonly IServerPartitioner serverPartitioner;
    private readonly IServerContactDataFactory serverContactDataFactory;
    /// <summary>
    /// Every public log on path adds its task here before awaiting and removes it in a finally
    /// block, so CancelOngoingLogOnAttemptsAsync can wait for all attempts still running.
    /// </summary>
    private readonly ConcurrentTaskSet ongoingLogOnTasks = new();
    /// <summary>
    /// Base remoting port taken from the server defaults; TryGetRemoteServerConnection treats it
    /// and defaultTcpPort as interchangeable when matching an existing connection.
    /// </summary>
    private readonly int defaultHttpPort;
    /// <summary>
    /// Derived as base port plus TcpPortOffset, so a base port of 4000 gives a default TCP port of
    /// 4002.
    /// </summary>
    private readonly int defaultTcpPort;
    private readonly IDeviceReloadService deviceReloadService;
    private readonly IMyTelvonexSignInService myTelvonexSignInService;
    private readonly IProxyService proxyService;
    private readonly IRemoteAccessV2Service remoteAccessV2Service;
    private readonly ILicenseChecker licenseChecker;
    /// <summary>
    /// Guards every read and replacement of logOnAttemptsCts, so a token is never linked to a
    /// source that is being swapped out.
    /// </summary>
    private readonly object syncCts = new();
    /// <summary>
    /// Cancelled and then replaced by CancelOngoingLogOnAttemptsAsync; tokens linked before the
    /// cancel stay cancelled, while log ons started after the replacement get a live source.
    /// </summary>
    private CancellationTokenSource logOnAttemptsCts = new();
    private static readonly int TcpPortOffset = 2;
    /// <summary>
    /// HRESULT values that TryGetWindowsSpecificException compares against an exception's HResult;
    /// unchecked is needed because the hexadecimal literals exceed int.MaxValue.
    /// </summary>
    private const int TemporaryUserProfileResultCode = unchecked((int)0x80090024);
    private const int UserProfileMissingPathResultCode = unchecked((int)0x80070003);
    private const int UserProfilePermissionDeniedResultCode = unchecked((int)0x80070005);
    /// <summary>
    /// Remote-access-v2 servers the user can reach. It starts empty, so
    /// HasAccessToRemoteAccessV2Server is false until a list log on or a retry refreshes it. It is
    /// replaced as a whole, never edited in place.
    /// </summary>
    private IReadOnlyList<RemoteServerViewModel> remoteAccessV2Servers = new ConcurrentObservableCollection<RemoteServerViewModel>();

    public LogOnService(
        IUserSettingsService userSettingsService,
        IRemoteServerConnectionService remoteServerConnectionService,
        Func<ServerConnectData, IRemoteServerConnection> serverConnectionProvider,
        ICacheInitializer cacheInitializer,
        IPendingClientJobService pendingClientJobService,
        IServerPartitioner serverPartitioner,
        IServerContactDataFactory serverContactDataFactory,
        IServerDefaultValues serverDefaultValues,
        IDeviceReloadService deviceReloadService,
        IMyTelvonexSignInService myTelvonexSignInService,
        IProxyService proxyService,
        IRemoteAccessV2Service remoteAccessV2Service,
        IOauthErrorPropagator oauthErrorPropagator,
        ILicenseChecker licenseChecker)
    {
        this.userSettingsService = userSettingsService;
        this.remoteServerConnectionService = remoteServerConnectionService;
        this.serverConnectionProvider = serverConnectionProvider;
        this.cacheInitializer = cacheInitializer;
        this.pendingClientJobService = pendingClientJobService;
        this.serverPartitioner = serverPartitioner;
        this.serverContactDataFactory = serverContactDataFactory;
        this.deviceReloadService = deviceReloadService;
        this.myTelvonexSignInService = myTelvonexSignInService;
        this.proxyService = proxyService;
        this.remoteAccessV2Service = remoteAccessV2Service;
        this.licenseChecker = licenseChecker;
        // Both defaults are fixed at construction, so a change to the server default values later
        // does not affect port matching.
        defaultHttpPort = serverDefaultValues.DefaultRemotingBasePort;
        defaultTcpPort = defaultHttpPort + TcpPortOffset;
        // OAuth errors reported for a server's URI lead to that server being logged off through
        // HandleOauthError.
        oauthErrorPropagator.OnOauthError += HandleOauthError;
    }

    /// <summary>
    /// True only while a log off covers as many servers as are connected, for example logging off 3
    /// of 3; logging off 2 of 3 leaves it false. It is reset once all disconnects finish.
    /// </summary>
    public bool IsLoggingOut { get; private set; }

    public async Task<LogOnResult> LogOnAsync(ServerConnectData serverConnectData, CancellationToken ct)
    {
        // Captured before anything else so the telemetry Duration covers validation, connection,
        // cache start and licence check.
        var startLogin = DateTime.Now;
        Parameter.RequiresNotNull(serverConnectData);
        // The linked token is cancelled either by the caller's token or by
        // CancelOngoingLogOnAttemptsAsync.
        var linkedCt = GetLinkedCancellationToken(ct);
        var logOnTask = LogOnInternalAsync(serverConnectData, linkedCt);
        // Registered before awaiting so that a concurrent log off-all waits for this attempt.
        ongoingLogOnTasks.TryAdd(logOnTask);
        try
        {
            var logOnResult = await logOnTask;
            // Telemetry is sent only when the attempt returns a result; if the task throws, no
            // event is sent, but the finally block still deregisters the task.
            Telemetry.Event(TelemetryCategory.MAC, "ClientLogOn", new TelemetryProperties
                {
                    { TelemetryProperty.LoginResult, logOnResult.ResultCode.ToString() },
                    {
                        TelemetryProperty.IsRemoteAccessServer,
                        logOnResult.IsRemoteAccessV2Server.ToString(CultureInfo.InvariantCulture)
                    },
                    { TelemetryProperty.TransportProtocol, ToTelemetryString(logOnResult.CommunicationType) },
                    { TelemetryProperty.Port, logOnResult.Port.HasValue ? logOnResult.Port.Value.ToString(CultureInfo.InvariantCulture) : string.Empty },
                    { TelemetryProperty.ConnectedPort, logOnResult.ChosenPort.ToString(CultureInfo.InvariantCulture) },
                    { TelemetryProperty.FailedPortConnectionAttempts, ToJsonStringArray(logOnResult.FailedConnectionAttempts) },
                    { TelemetryProperty.ServerId, logOnResult.ServerId.ToString() },
                    { TelemetryProperty.Duration, (DateTime.Now - startLogin).TotalMilliseconds.ToString(CultureInfo.InvariantCulture) },
                    { TelemetryProperty.UseHttpProxy, IsUsingHttpProxy().ToString(CultureInfo.InvariantCulture) }
                }, false, false);
            return logOnResult;
        }
        finally
        {
            // Removal happens whether the attempt succeeded, failed with a result code or threw.
            ongoingLogOnTasks.TryRemove(logOnTask);
        }
    }

    /// <summary>
    /// Logs on to a batch of servers and reports each outcome through partialResult instead of
    /// returning it. The list must be non-empty and is changed in place, because servers are
    /// removed from it as they are tried.
    /// </summary>
    public async Task LogOnAsync(IList<ServerConnectData> servers, ServerId selectedServerId, IPartialResult<LogOnResult> partialResult, CancellationToken ct)
    {
        Parameter.RequiresNotNull(servers);
        Parameter.Requires(servers.Any());
        Parameter.RequiresNotNull(partialResult);

        var linkedCt = GetLinkedCancellationToken(ct);
        // Starts a batch on the user settings service; OnAddingMultipleServersFinished in the
        // finally block closes it even when the batch throws.
        userSettingsService.OnAddingMultipleServers(servers.Select(s => s.Credentials?.UserName));

        // The access list is refreshed only when the batch contains a remote-access-v2 server;
        // otherwise the cached list is left as it is.
        if (servers.Any(server => server.IsRemoteAccessV2Server))
        {
            remoteAccessV2Servers = await remoteAccessV2Service.GetServerListAsync();
        }

        // The batch runs as one task, so cancellation waits for the whole batch rather than for
        // each server.
        var logOnTask = LogOnInternalAsync(servers, selectedServerId, partialResult, linkedCt);
        ongoingLogOnTasks.TryAdd(logOnTask);
        try
        {
            await logOnTask;
        }
        finally
        {
            userSettingsService.OnAddingMultipleServersFinished();
            ongoingLogOnTasks.TryRemove(logOnTask);
        }
    }

    /// <summary>
    /// Retries pass through the same throttler as list log ons. The throttler wait itself is not
    /// cancellable, but the log on inside still uses a token linked to logOnAttemptsCts.
    /// </summary>
    public async Task<LogOnResult> RetryLogOnAsync(ServerConnectData serverConnectData)
    {
        return await logOnThrottler.Run(() => RetryLogOnInternalAsync(serverConnectData), CancellationToken.None);
    }

    /// <summary>
    /// Returns false only when CanLogOff is false, in which case nothing is touched; it returns
    /// true when none of the given ids is connected, or after every matching server has been
    /// processed.
    /// </summary>
    public async Task<bool> TryLogOffAsync(IViewModelBase owner, IProgressViewModel model, IList<ServerId> serverIds)
    {
        if (!CanLogOff(owner, model, serverIds))
        {
            return false;
        }

        return await Log.Context(async () =>
        {
            Log.Info("Logging off from {0} servers", serverIds.Count);
            // The connection list is read once, and both the match and the IsLoggingOut comparison
            // use that snapshot.
            var servers = remoteServerConnectionService.GetAllRemoteServerConnections();
            var serversToLogOffFrom = servers.Where(server => serverIds.Contains(server.ServerId)).ToList();
            if (!serversToLogOffFrom.Any())
            {
                return true;
            }

            // Compares the requested id count with the connected server count, so the flag is true
            // when every connected server is being logged off.
            IsLoggingOut = serverIds.Count == servers.Count();
            // Device tabs are reloaded and pending jobs cancelled before any connection closes.
            // Listeners then hear NotifyServersRemoving for the whole batch before the per-server
            // NotifyServerRemoved calls.
            await deviceReloadService.ReloadTabDevicesAsync(serverIds);
            await pendingClientJobService.CancelPendingClientJobsAsync(serverIds);
            remoteServerConnectionService.NotifyServersRemoving(serversToLogOffFrom.Select(server => server.ServerId).ToList());
            var tasks = new List<Task>();
            foreach (var serverConnectionToClose in serversToLogOffFrom)
            {
                // The disconnects are started together and awaited as one group, so one slow
                // server does not delay the others from starting.
                tasks.Add(TryLogOffAsync(serverConnectionToClose));
            }

            await Task.WhenAll(tasks);
            IsLoggingOut = false;

            return true;
        });
    }

    /// <summary>
    /// Same sequence as TryLogOffAsync with a view model, but without the pending job warning, so
    /// it always proceeds when matching servers exist.
    /// </summary>
    public async Task<bool> TryLogOffSilentlyAsync(IList<ServerId> serverIds)
    {
        return await Log.Context(async () =>
        {
            Log.Info("Logging off from {0} servers", serverIds.Count);
            var servers = remoteServerConnectionService.GetAllRemoteServerConnections();
            var serversToLogOffFrom = servers.Where(server => serverIds.Contains(server.ServerId)).ToList();

            if (!serversToLogOffFrom.Any())
            {
                return true;
            }

            IsLoggingOut = serverIds.Count == servers.Count();
            await deviceReloadService.ReloadTabDevicesAsync(serverIds);
            await pendingClientJobService.CancelPendingClientJobsAsync(serverIds);
            remoteServerConnectionService.NotifyServersRemoving(serversToLogOffFrom.Select(server => server.ServerId).ToList());

            var tasks = new List<Task>();
            tasks.AddRange(serversToLogOffFrom.Select(TryLogOffAsync));

            await Task.WhenAll(tasks);
            IsLoggingOut = false;

            return true;
        });
    }

    public async Task<bool> TryLogOffAllAsync(IViewModelBase owner, IProgressViewModel model)
    {
        //Cancel any pending log on before we try to log off, in case a log on completes in between logging off and checking which servers are logged on to
        await CancelOngoingLogOnAttemptsAsync();

        // The id list is taken only after cancellation has finished, so a log on that completed
        // during the cancel is included and logged off too.
        var serverIds = remoteServerConnectionService.GetAllRemoteServerConnections().Select(server => server.ServerId).ToList();
        return await TryLogOffAsync(owner, model, serverIds);
    }

    /// <summary>
    /// Retries a single server, either by reconnecting a known connection object or by running a
    /// full log on when no connection with that address and port exists.
    /// </summary>
    private async Task<LogOnResult> RetryLogOnInternalAsync(ServerConnectData serverConnectData)
    {
        Parameter.RequiresNotNull(serverConnectData);
        // Retries pass no caller token, so only CancelOngoingLogOnAttemptsAsync can cancel them.
        var linkedCt = GetLinkedCancellationToken(CancellationToken.None);

        // When selecting switch server, there is a race condition where we *could* try to retry a log on *before*
        // we select the correct organization. Therefore, we need to get the list of servers again.
        if (serverConnectData.IsRemoteAccessV2Server)
        {
            // Refreshes the access list before checking it, so the check below sees the current
            // organization's servers.
            remoteAccessV2Servers = await remoteAccessV2Service.GetServerListAsync();

            if (serverConnectData.IsRemoteAccessV2Server && !HasAccessToRemoteAccessV2Server(serverConnectData))
            {
                Log.Warn($"Retry log on failed for server {serverConnectData.InventoryId}: unable to find Telvonex Secure Remote Access v2 server");
                // No connection was attempted, so the chosen port is -1 and the communication type
                // is Unknown.
                return new LogOnResult(serverConnectData.ExpectedServerId, LogOnResultCode.RemoteAccessV2NoServer, serverConnectData.Address,
                    serverConnectData.Port, -1, CommunicationType.Unknown, null, string.Empty, string.Empty, null, null, serverConnectData.InventoryId,
                    serverConnectData.IsRemoteAccessV2Server);
            }
        }

        // Matches on address and port only, whatever the connection state or credentials, so a
        // disconnected entry is found here as well.
        var existingServer = remoteServerConnectionService.GetAllRemoteServerConnections()
            .FirstOrDefault(r => r.Address == serverConnectData.Address && r.Port == serverConnectData.Port);

        Task<LogOnResult> retryLogOnTask;
        if (existingServer is null)
        {
            retryLogOnTask = LogOnInternalAsync(serverConnectData, linkedCt);
        }
        else
        {
            // A known connection that belongs to a different server id is not reconnected; the
            // result carries the existing connection's id and details.
            if (existingServer.ServerId != serverConnectData.ExpectedServerId)
            {
                Log.Warn("Retry log on failed due to mismatch of server ids");
                return new LogOnResult(existingServer.ServerId, LogOnResultCode.ServerMismatch, existingServer.Address,
                    existingServer.Port, existingServer.ChosenPort, existingServer.CommunicationType,
                    existingServer.FailedConnectionAttempts.Select(attempt => attempt.Item2).ToList(), existingServer.ServerName, string.Empty, null, null, null, false);
            }

            // The existing connection object is reused with the new credentials.
            // ReconnectAndLogOnInternalAsync does not add it to the service again or start its
            // caches.
            existingServer.UpdateCredentials(serverConnectData);
            retryLogOnTask = ReconnectAndLogOnInternalAsync(existingServer, linkedCt);
        }

        // Tracked like the other log on paths, so a log off-all waits for retries as well.
        ongoingLogOnTasks.TryAdd(retryLogOnTask);
        try
        {
            return await retryLogOnTask;
        }
        finally
        {
            ongoingLogOnTasks.TryRemove(retryLogOnTask);
        }
    }

    /// <summary>
    /// The selected server is logged on alone and awaited before any other server starts, then
    /// removed from the caller's list. The remaining servers are split into those without
    /// credentials and chains grouped by user name, and all of these run concurrently.
    /// </summary>
    private async Task LogOnInternalAsync(IList<ServerConnectData> servers, ServerId selectedServerId, IPartialResult<LogOnResult> partialResult, CancellationToken ct)
    {
        var selectedServer = servers.FirstOrDefault(d => d.ExpectedServerId == selectedServerId);
        if (selectedServer != null)
        {
            await LogOnWithPartialResultAsync(selectedServer, partialResult, ct);
            servers.Remove(selectedServer);
        }

        // Servers without credentials share no user name, so each is tried independently instead
        // of in a chain.
        var serversWithoutUsername = servers.Where(server => server.Credentials is null).ToList();
        var logOnTasks = new List<Task>();

        if (serversWithoutUsername.Any())
        {
            logOnTasks.Add(LogOnToListInternalAsync(serversWithoutUsername, partialResult, ct));
        }

        var serversWithUsername = servers.Except(serversWithoutUsername).ToList();

        // Each user name gets its own chain, and the chains run side by side.
        foreach (var serversForOneUser in serverPartitioner.GroupServersByUserName(serversWithUsername))
        {
            logOnTasks.Add(LogOnTryOneServerFirstAsync(serversForOneUser, partialResult, ct));
        }

        await Task.WhenAll(logOnTasks);
    }

    /// <summary>
    /// Starts every server in the list at once and finishes when all of them have reported; the
    /// throttler inside LogOnWithPartialResultAsync limits how many actually run.
    /// </summary>
    private async Task LogOnToListInternalAsync(IList<ServerConnectData> serverList, IPartialResult<LogOnResult> partialResult, CancellationToken ct)
    {
        var logOnTasks = new List<Task>();
        foreach (var serverConnectData in serverList)
        {
            logOnTasks.Add(LogOnWithPartialResultAsync(serverConnectData, partialResult, ct));
        }

        await Task.WhenAll(logOnTasks);
    }

    /// <summary>
    /// Tries the first server of one user's list. On success the rest are logged on in parallel; on
    /// CredentialsMismatch the rest are reported with the same failure without contacting them; on
    /// any other failure it recurses with the next server. For example, [A, B, C] where A gives
    /// NoContact recurses on [B, C], and if B then succeeds, C is logged on.
    /// </summary>
    private async Task LogOnTryOneServerFirstAsync(IList<ServerConnectData> serverListForOneUser, IPartialResult<LogOnResult> partialResult, CancellationToken ct)
    {
        // First throws on an empty list; the recursive calls below are made only when servers
        // remain.
        var firstServerToLogOnTo = serverListForOneUser.First();

        LogOnResult logOnResult;
        if (firstServerToLogOnTo is { IsRemoteAccessV2Server: true } && !HasAccessToRemoteAccessV2Server(firstServerToLogOnTo))
        {
            Log.Warn($"Log on failed for server {firstServerToLogOnTo.InventoryId}: unable to find Telvonex Secure Remote Access v2 server.");
            logOnResult = new LogOnResult(firstServerToLogOnTo.ExpectedServerId, LogOnResultCode.RemoteAccessV2NoServer,
                firstServerToLogOnTo.Address, firstServerToLogOnTo.Port, -1, CommunicationType.Unknown, null,
                string.Empty, string.Empty, null, null, firstServerToLogOnTo.InventoryId,
                firstServerToLogOnTo.IsRemoteAccessV2Server);
        }
        else
        {
            // Goes through the public single-server LogOnAsync, so this attempt sends telemetry
            // and is tracked, but it does not pass through the throttler.
            logOnResult = await LogOnAsync(firstServerToLogOnTo, ct);
        }

        // Removed before branching, so in every branch the list holds only untried servers; this
        // changes the list passed in.
        serverListForOneUser.RemoveAt(0);
        ReportPartialResult(partialResult, firstServerToLogOnTo, logOnResult);
        if (logOnResult.ResultCode is LogOnResultCode.Success)
        {
            Log.Info("Log on succeeded for server {0}", firstServerToLogOnTo.Address);

            if (serverListForOneUser.Any())
            {
                await LogOnToListInternalAsync(serverListForOneUser, partialResult, ct);
            }
        }
        else if (logOnResult.ResultCode is LogOnResultCode.CredentialsMismatch)
        {
            // It is known that all other servers will fail due to credentials mismatch, save the login attempts and report the others as failed
            Log.Info("Log on failed for server {0} due to invalid credentials. Failing next {1} servers with same credentials.", firstServerToLogOnTo.Address,
                serverListForOneUser.Count);
            // Each remaining server gets the first server's outcome, with its own id, address and
            // port put in by ReportPartialResult.
            foreach (var server in serverListForOneUser)
            {
                // LogOn attempt is unnecessary for other servers with the same wrong credentials
                ReportPartialResult(partialResult, server, logOnResult);
            }
        }
        else
        {
            Log.Warn("Log on failed for server {0} with result {1}.", firstServerToLogOnTo.Address, logOnResult.ResultCode);
            if (serverListForOneUser.Any())
            {
                // Each recursion removes one server, so the depth is at most the length of the
                // list.
                await LogOnTryOneServerFirstAsync(serverListForOneUser, partialResult, ct);
            }
        }
    }

    /// <summary>
    /// Copies the outcome fields from result but takes the identity (expected server id, address,
    /// port) from server, so a failure reused for several servers is attributed to each of them.
    /// For the first server this also replaces the result's actual server id with the expected one.
    /// </summary>
    private static void ReportPartialResult(IPartialResult<LogOnResult> partialResult, ServerConnectData server, LogOnResult result) =>
        partialResult.Report(new LogOnResult(server.ExpectedServerId, result.ResultCode, server.Address,
            server.Port, result.ChosenPort, result.CommunicationType, result.FailedConnectionAttempts,
            result.Name, result.ErrorDetails, result.CertificateValidationDetails, result.ClientSwitchTarget, result.InventoryId, result.IsRemoteAccessV2Server));

    /// <summary>
    /// Reports exactly one result for the server: a no-access result without any connection
    /// attempt, or the outcome of a throttled log on.
    /// </summary>
    private async Task LogOnWithPartialResultAsync(ServerConnectData serverConnectData, IPartialResult<LogOnResult> partialResult, CancellationToken ct)
    {
        if (serverConnectData is { IsRemoteAccessV2Server: true } && !HasAccessToRemoteAccessV2Server(serverConnectData))
        {
            Log.Warn($"Log on failed for server {serverConnectData.InventoryId}: unable to find Telvonex Secure Remote Access v2 server.");
            partialResult.Report(new LogOnResult(serverConnectData.ExpectedServerId, LogOnResultCode.RemoteAccessV2NoServer, serverConnectData.Address,
                serverConnectData.Port, -1, CommunicationType.Unknown, null, string.Empty, string.Empty, null, null, serverConnectData.InventoryId,
                serverConnectData.IsRemoteAccessV2Server));
        }
        else
        {
            // The throttler wait and the log on both use ct, so cancelling the batch also stops
            // servers that are still queued.
            var logOnResult = await logOnThrottler.Run(() => LogOnInternalAsync(serverConnectData, ct), ct);
            partialResult.Report(logOnResult);
        }
    }

    /// <summary>
    /// Core single-server log on. It reports AlreadyConnected when a matching connected server
    /// exists, and rolls back a new connection that fails the licence check. It stops the
    /// remote-access-v2 proxy target for outcomes other than Success and ProtocolVersionMismatch.
    /// </summary>
    private Task<LogOnResult> LogOnInternalAsync(ServerConnectData serverConnectData, CancellationToken ct)
    {
        return Log.Context(async () =>
        {
            if (serverConnectData.IsRemoteAccessV2Server)
            {
                (serverConnectData, var proxyLogOnResult) = await LogInRemoteAccessV2Async(serverConnectData);
                if (proxyLogOnResult != LogOnResultCode.Success)
                {
                    Log.Warn($"Failed to log in to server {serverConnectData.InventoryId}: {proxyLogOnResult}");
                    return new LogOnResult(serverConnectData.ExpectedServerId, proxyLogOnResult, serverConnectData.Address,
                        serverConnectData.Port, -1, CommunicationType.Unknown, null, string.Empty, string.Empty, null, null, serverConnectData.InventoryId,
                        serverConnectData.IsRemoteAccessV2Server);
                }
            }

            // serverConnectData may now carry the proxy's ports, so the later steps connect
            // through the proxy.
            Log.Info(Txt.I($"Log on to server {serverConnectData.Address} ", $"with expected id {serverConnectData.ExpectedServerId}"));

            var alreadyConnected = false;
            LogOnResult logOnResult = null;

            // A match means the server is already connected, so no new connection is built.
            var remoteServerConnection = TryGetRemoteServerConnection(serverConnectData);

            if (remoteServerConnection is null)
            {
                remoteServerConnection = serverConnectionProvider(serverConnectData);

                // Every connection failure is turned into a result code by ConnectAsync; exception
                // types it does not catch propagate out of this method.
                logOnResult = await ConnectAsync(remoteServerConnection, ct);

                if (logOnResult.ResultCode == LogOnResultCode.Success)
                {
                    var serverId = logOnResult.ServerId;

                    try
                    {
                        // The connection is registered before the caches start because the licence
                        // check reads those caches. When the check fails, the steps are undone in
                        // reverse order: disconnect, caches, service entry.
                        remoteServerConnectionService.Add(remoteServerConnection);

                        await cacheInitializer.AddAndStartCachesAsync(serverId);

                        // The licence check reads the server's caches; a server without a licence mode chosen is
                        // signed off again, before anyone hears of it.
                        if (!await licenseChecker.CheckHasLicenseAsync(logOnResult))
                        {
                            await remoteServerConnection.DisconnectAsync();
                            await cacheInitializer.StopAndRemoveCachesAsync(serverId);
                            remoteServerConnectionService.Remove(serverId);
                            logOnResult = new LogOnResult(serverId, LogOnResultCode.NoLicenseChosen, serverConnectData.Address, serverConnectData.Port,
                                remoteServerConnection.ChosenPort, remoteServerConnection.CommunicationType, remoteServerConnection.FailedConnectionAttempts.Select(attempt => attempt.Item2).ToList(),
                                string.Empty, string.Empty, null, null, serverConnectData.InventoryId, serverConnectData.IsRemoteAccessV2Server);
                        }
                        else
                        {
                            Log.Info("Log on to server with id {0} completed", serverId);

                            // Listeners are told about the server only after the licence check
                            // passes, so a server rejected for its licence is never announced.
                            await remoteServerConnectionService.NotifyServerAddedAsync(serverId);
                        }
                    }
                    catch (AlreadyConnectedException e)
                    {
                        Log.Warn("Failed to login: {0}", e);
                        await remoteServerConnection.DisconnectAsync();
                        alreadyConnected = true;
                    }
                }
            }
            else
            {
                Log.Warn("Already logged on {0}, {1}", serverConnectData.Address, serverConnectData.Port);
                alreadyConnected = true;
            }

            // Uses the id and port details of whichever connection was found or created, while the
            // address and port come from the requested data.
            if (alreadyConnected)
            {
                logOnResult = new LogOnResult(remoteServerConnection.ServerId, LogOnResultCode.AlreadyConnected,
                    serverConnectData.Address, serverConnectData.Port, remoteServerConnection.ChosenPort,
                    remoteServerConnection.CommunicationType, remoteServerConnection.FailedConnectionAttempts.Select(attempt => attempt.Item2).ToList(), string.Empty, string.Empty,
                    null, null, serverConnectData.InventoryId, serverConnectData.IsRemoteAccessV2Server);
            }

            // Covers every outcome other than Success and ProtocolVersionMismatch, including
            // AlreadyConnected and NoLicenseChosen, so a failed v2 attempt stops its proxy target.
            if (serverConnectData.IsRemoteAccessV2Server && ShouldStopRemoteAccessV2ProxyTarget(logOnResult.ResultCode))
            {
                await CleanUpRemoteAccessV2Async(serverConnectData.InventoryId);
            }

            return logOnResult;
        });
    }

    /// <summary>
    /// Finds a connection with matching address, port, and credentials. Regardless of logged in state.
    /// </summary>
    private IRemoteServerConnection TryGetRemoteServerConnection(ServerConnectData serverConnectData)
    {
        // Two strategies: without an expected server id, contact data is resolved and connections
        // are matched by host and port or by inventory id; with an id, the first connected server
        // with that id is returned.
        var servers = remoteServerConnectionService.GetAllRemoteServerConnections();

        if (serverConnectData.ExpectedServerId == ServerId.Empty)
        {
            ServerContactData contactData;

            try
            {
                // Blocks the calling thread until the contact data is resolved.
                // EndpointNotFoundException yields null, so the caller builds a new connection;
                // other exceptions propagate.
                contactData = serverContactDataFactory.GetServerContactDataAsync(serverConnectData, CancellationToken.None).GetAwaiter().GetResult();
                Log.Debug("Check {0}, {1}", contactData.Address, contactData.Port);
            }
            catch (EndpointNotFoundException)
            {
                return null;
            }

            // First pass: remote-access-v2 entries match only other connected v2 entries with the
            // same inventory id; other entries must be connected and have the same host as the
            // contact data.
            return servers
                .Where(
                    remoteServerConnection =>
                    {
                        if (contactData.IsRemoteAccessV2Server || remoteServerConnection.IsRemoteAccessV2Server)
                        {
                            return contactData.IsRemoteAccessV2Server && remoteServerConnection.IsRemoteAccessV2Server &&
                                   remoteServerConnection.ConnectionState == ServerConnectionState.Connected &&
                                   remoteServerConnection.InventoryId == contactData.InventoryId;
                        }

                        var sameAddress = remoteServerConnection.RemoteUri.Host == contactData.Address;
                        Log.Debug($"{remoteServerConnection.RemoteUri.Host} == {contactData.Address} {sameAddress}");
                        return remoteServerConnection.ConnectionState == ServerConnectionState.Connected & sameAddress;
                    })
                .FirstOrDefault(
                    remoteServerConnection =>
                    {
                        // Second pass picks the first entry whose port fits; v2 entries are
                        // matched again by inventory id, as ports play no part for them.
                        if (contactData.IsRemoteAccessV2Server || remoteServerConnection.IsRemoteAccessV2Server)
                        {
                            return contactData.IsRemoteAccessV2Server && remoteServerConnection.IsRemoteAccessV2Server &&
                                   remoteServerConnection.InventoryId == contactData.InventoryId;
                        }

                        if (contactData.Port.HasValue)
                        {
                            Log.Debug("check '{0}' == '{1}'", contactData.Port!.Value, remoteServerConnection.RemoteUri.Port);

                            // The default HTTP and TCP ports count as the same endpoint. With a
                            // base port of 4000, a requested 4000 matches a connection on 4002, a
                            // requested 4002 matches 4000, and any other port must match exactly.
                            return ((contactData.Port.Value == defaultHttpPort && remoteServerConnection.RemoteUri.Port == defaultTcpPort)
                                    || (contactData.Port.Value == defaultTcpPort && remoteServerConnection.RemoteUri.Port == defaultHttpPort)
                                    || remoteServerConnection.RemoteUri.Port == contactData.Port);
                        }

                        Log.Debug("check '{0}' == '{1}'", contactData.Port, remoteServerConnection.RemoteUri.Port);
                        // With no requested port, only a connection on a default port is accepted.
                        return remoteServerConnection.RemoteUri.Port == defaultTcpPort || remoteServerConnection.Port == defaultHttpPort;
                    });
        }

        Log.Debug("Check expected server id");
        // Only connected entries count here, so a disconnected connection with the same id leads
        // to a new connection being created.
        return servers.FirstOrDefault(
            remoteServerConnection =>
                remoteServerConnection.ConnectionState is ServerConnectionState.Connected &&
                remoteServerConnection.ServerId == serverConnectData.ExpectedServerId);
    }

    /// <summary>
    /// Reconnects an existing connection object and returns the ConnectAsync result unchanged; no
    /// cache start or licence check happens on this path.
    /// </summary>
    private async Task<LogOnResult> ReconnectAndLogOnInternalAsync(IRemoteServerConnection remoteServerConnection, CancellationToken ct)
    {
        var logOnResult = await ConnectAsync(remoteServerConnection, ct);

        if (logOnResult.ResultCode != LogOnResultCode.Success)
        {
            return logOnResult;
        }

        var serverId = logOnResult.ServerId;
        Log.Info("Log on to server {0} with id {1} completed", remoteServerConnection.Address, serverId);

        return logOnResult;
    }

    /// <summary>
    /// Connects and maps each known exception type to a LogOnResultCode, so callers get a result
    /// instead of an exception. Exception types not listed propagate. The result reads id, ports
    /// and failed attempts from the connection after the attempt, so it reflects whatever the
    /// connection learned.
    /// </summary>
    private async Task<LogOnResult> ConnectAsync(IRemoteServerConnection remoteServerConnection, CancellationToken ct)
    {
        var errorDetails = string.Empty;
        ClientSwitch.ClientSwitchTarget clientSwitchTarget = null;

        Log.Debug("Logging on to server {0}", remoteServerConnection.Address);
        Log.Debug("Expected server id: {0}", remoteServerConnection.ServerId);

        CertificateValidationDetails certificateValidationDetails = null;

        LogOnResultCode logOnResultCode;
        try
        {
            await remoteServerConnection.ConnectAsync(ct);
            logOnResultCode = LogOnResultCode.Success;
            Log.Info("Log on successful. Server id: {0}, name {1}, address {2}:{3}", remoteServerConnection.ServerId, remoteServerConnection.ServerName,
                remoteServerConnection.Address, remoteServerConnection.Port);
        }
        catch (MyTelvonexCredentialsMismatchException e)
        {
            Log.Warn("Failed to login: {0}", e);
            logOnResultCode = LogOnResultCode.MyTelvonexCredentialsMismatch;
        }
        catch (RemoteAccessNoContactException e)
        {
            Log.Warn("Failed to login: {0}", e);
            logOnResultCode = LogOnResultCode.RemoteAccessNoContact;
        }
        catch (AccessDeniedException e)
        {
            Log.Warn("Failed to login: {0}", e);
            logOnResultCode = LogOnResultCode.AccessDenied;
        }
        catch (CredentialsMismatchException e)
        {
            Log.Warn("Failed to login: {0}", e);
            logOnResultCode = LogOnResultCode.CredentialsMismatch;
        }
        catch (CredentialsMissingException e)
        {
            Log.Warn("Failed to login: {0}", e);
            logOnResultCode = LogOnResultCode.CredentialsMissing;
        }
        catch (ServerIdMismatchException e)
        {
            Log.Warn("Failed to login: {0}", e);
            logOnResultCode = LogOnResultCode.ServerMismatch;
        }
        catch (CommunicationProtocolMismatchException e) //It is important to catch this exception before EndpointNotFoundException since CommunicationProtocolMismatchException inherits from it
        {
            Log.Warn("Failed to login: {0}", e);
            logOnResultCode = LogOnResultCode.ProtocolVersionMismatch;

            // The server's protocol version, file version, URI and transport go into the result so
            // the caller can see which client the server expects.
            clientSwitchTarget = new ClientSwitch.ClientSwitchTarget(e.ServerProtocolVersion, e.ServerFileVersion, e.ServerUri, e.UsingTcp);
            // Both versions are formatted by FormatFileVersion, for example 5.2.31 becomes
            // "5.02.031".
            errorDetails = string.Format(CultureInfo.CurrentCulture, Resources.LogOnErrorMessage_VersionDetails,
                FormatFileVersion(e.ClientFileVersion), FormatFileVersion(e.ServerFileVersion));
        }
        catch (EndpointNotFoundException e)
        {
            Log.Warn("Failed to login: {0}", e);

            // The inner exception's type is compared exactly, so a subclass of TimeoutException or
            // WebException falls through to NoServerResponse.
            if (e.InnerException?.GetType() == typeof(TimeoutException))
            {
                logOnResultCode = LogOnResultCode.NoContact;
            }
            else if (e.InnerException?.GetType() == typeof(ResolveHostnameException))
            {
                logOnResultCode = LogOnResultCode.ResolveHostNameFailure;
            }
            else if (e.InnerException?.GetType() == typeof(WebException) && ((WebException)e.InnerException).Status == WebExceptionStatus.ConnectFailure)
            {
                logOnResultCode = LogOnResultCode.CommunicationFailure;
            }
            else
            {
                logOnResultCode = LogOnResultCode.NoServerResponse;
            }
        }
        catch (ServerTooBusyException e)
        {
            Log.Warn("Failed to login: {0}", e);
            logOnResultCode = LogOnResultCode.ServerTooBusy;
        }
        catch (CertificateInvalidException e)
        {
            Log.Warn("Failed to login: {0}", e);
            certificateValidationDetails = e.CertificateValidationDetails;
            logOnResultCode = LogOnResultCode.CommunicationFailure;
        }
        catch (CertificateFirstTrustException e)
        {
            Log.Warn("Failed to login: {0}", e);
            certificateValidationDetails = e.CertificateValidationDetails;
            logOnResultCode = LogOnResultCode.CertificateFirstTrust;
        }
        catch (NtlmAuthenticationRejectedException e)
        {
            Log.Warn("Failed to login: {0}", e);
            // A rejected NTLM log on to a raw IP address is reported as a non-domain-user
            // credential failure, while one to a host name is reported as a failed NTLM forward.
            if (IPAddressHelper.IsIpAddress(remoteServerConnection.Address))
            {
                logOnResultCode = LogOnResultCode.CredentialsMismatchNoAdUser;
            }
            else
            {
                logOnResultCode = LogOnResultCode.NtlmForwardFailed;
            }
        }
        catch (CommunicationException e) when (e.InnerException is AuthenticationException)
        {
            Log.Warn(e);
            logOnResultCode = LogOnResultCode.CredentialsMismatch;
        }
        catch (IamSessionException e)
        {
            Log.Warn("Failed to login: {0}", e);
            logOnResultCode = LogOnResultCode.IamError;
        }
        catch (CommunicationException e)
        {
            Log.Warn("Failed to login: {0}", e);
            // A known Windows profile HResult gives its own code; otherwise the outcome is a plain
            // communication failure.
            if (TryGetWindowsSpecificException(e, out logOnResultCode))
            {
                Log.Warn("Windows Specific profile error.");
            }
            else
            {
                logOnResultCode = LogOnResultCode.CommunicationFailure;
            }
        }
        catch (EntraIdNotSupportedException e)
        {
            Log.Warn("Failed to login: {0}", e);
            logOnResultCode = LogOnResultCode.EntraIdNotSupported;
        }
        catch (EntraIdSignInCancelledException e)
        {
            Log.Info($"Entra ID sign-in cancelled: {e.Message}");
            logOnResultCode = LogOnResultCode.EntraIdSignInCancelled;
        }
        catch (EntraIdSignInFailedException e)
        {
            Log.Warn($"Entra ID sign-in failed: {e}");
            logOnResultCode = LogOnResultCode.EntraIdSignInFailed;
        }

        // Address and port come from the connection, so for v2 servers they are the proxy ports
        // set by LogInRemoteAccessV2Async.
        return new LogOnResult(remoteServerConnection.ServerId, logOnResultCode, remoteServerConnection.Address, remoteServerConnection.Port,
            remoteServerConnection.ChosenPort, remoteServerConnection.CommunicationType, remoteServerConnection.FailedConnectionAttempts.Select(attempt => attempt.Item2).ToList(),
            remoteServerConnection.ServerName, errorDetails, certificateValidationDetails, clientSwitchTarget,
            remoteServerConnection.InventoryId, remoteServerConnection.IsRemoteAccessV2Server);
    }

    /// <summary>
    /// Stops a v2 proxy target first, even when the connection is already closing or closed. Such
    /// connections are skipped without cache removal, service removal or a removed notification.
    /// </summary>
    private async Task TryLogOffAsync(IRemoteServerConnection remoteServerConnection)
    {
        if (remoteServerConnection.IsRemoteAccessV2Server
            && !await proxyService.StopProxyingTargetAsync(remoteServerConnection.InventoryId))
        {
            Log.Warn($"Failed to disconnect Telvonex Secure Remote Access v2 proxy for {remoteServerConnection.InventoryId}");
        }

        if (remoteServerConnection.ConnectionState == ServerConnectionState.Disconnecting ||
            remoteServerConnection.ConnectionState == ServerConnectionState.Disconnected)
        {
            Log.Warn("Cannot disconnect since server is already in state {0}", remoteServerConnection.ConnectionState);
            return;
        }

        // The order is disconnect, stop caches, remove from the service, then notify, so listeners
        // hear of the removal only after the connection and caches are gone.
        await remoteServerConnection.DisconnectAsync();

        var serverId = remoteServerConnection.ServerId;
        await cacheInitializer.StopAndRemoveCachesAsync(serverId);
        remoteServerConnectionService.Remove(serverId);
        Log.Debug($"Notify server removed: {remoteServerConnection.ServerId}");
        remoteServerConnectionService.NotifyServerRemoved(remoteServerConnection.ServerId);
    }

    /// <summary>
    /// The lock ensures the token is linked to the current source and not to one that
    /// CancelOngoingLogOnAttemptsAsync is about to replace.
    /// </summary>
    private CancellationToken GetLinkedCancellationToken(CancellationToken ct)
    {
        lock (syncCts)
        {
            return CancellationTokenSource.CreateLinkedTokenSource(ct, logOnAttemptsCts.Token).Token;
        }
    }

    /// <summary>
    /// Cancels the shared source, waits for the tracked log on tasks, then installs a fresh source.
    /// Log ons that start between the cancel and the replacement get an already-cancelled token.
    /// </summary>
    private async Task CancelOngoingLogOnAttemptsAsync()
    {
        lock (syncCts)
        {
            logOnAttemptsCts.Cancel();
        }

        try
        {
            // Only OperationCanceledException is swallowed; any other failure of a tracked task
            // propagates to TryLogOffAllAsync.
            await Task.WhenAll(ongoingLogOnTasks);
        }
        catch (OperationCanceledException)
        {
            //Do nothing
        }

        lock (syncCts)
        {
            // The old source is replaced rather than reset, because a cancelled source cannot be
            // reused.
            logOnAttemptsCts = new CancellationTokenSource();
        }
    }

    private bool CanLogOff(IViewModelBase owner, IProgressViewModel model, IList<ServerId> serverIds)
    {
        // The return value of the pending job warning decides whether the log off goes ahead.
        return pendingClientJobService.ShowPendingClientJobWarning(owner, model, serverIds);
    }

    /// <summary>
    /// Sets the code and returns true when the HResult matches one of the three profile constants.
    /// When the inner exception is a WebException, or nothing matches, it returns false with
    /// Unknown.
    /// </summary>
    private bool TryGetWindowsSpecificException(CommunicationException e, out LogOnResultCode logOnResultCode)
    {
        logOnResultCode = LogOnResultCode.Unknown;
        if (e.InnerException is not WebException)
        {
            // WCF layer wraps an IOException with code 0x80004005 (E_FAIL) into a CommunicationException, but unwraps a WebException
            var errorCode = e.InnerException?.HResult ?? e.HResult;
            // With no inner exception, the outer exception's own HResult is checked instead.
            if (errorCode is UserProfileMissingPathResultCode)
            {
                logOnResultCode = LogOnResultCode.UserProfileInvalidPath;
                return true;
            }

            if (errorCode is UserProfilePermissionDeniedResultCode)
            {
                logOnResultCode = LogOnResultCode.UserProfilePermissionDenied;
                return true;
            }

            if (errorCode is TemporaryUserProfileResultCode)
            {
                logOnResultCode = LogOnResultCode.TemporaryUserProfile;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Requires a selected organization, then starts a proxy target for the server's inventory id.
    /// On success it returns a copy of the data that points at the proxy's API and media ports; on
    /// failure it returns the input unchanged with a failure code.
    /// </summary>
    private async Task<(ServerConnectData serverConnectData, LogOnResultCode logOnResultCode)> LogInRemoteAccessV2Async(
        ServerConnectData serverConnectData)
    {
        Log.Info("Telvonex Secure Remote Access v2 server detected");

        var organizationId = myTelvonexSignInService.SelectedOrganizationId;
        if (organizationId.IsEmpty())
        {
            Log.Warn("No organization ID found");
            // Nothing has been started yet, so no proxy clean-up is needed on this path.
            return (serverConnectData, LogOnResultCode.RemoteAccessV2NoOrganization);
        }

        var proxyTarget = await proxyService.StartProxyingTargetAsync(organizationId, serverConnectData.InventoryId);
        if (proxyTarget is null)
        {
            Log.Warn("Failed to proxy target");
            // Asks the proxy service to stop the target even though starting it returned nothing.
            await CleanUpRemoteAccessV2Async(serverConnectData.InventoryId);
            return (serverConnectData, LogOnResultCode.RemoteAccessV2NoProxySet);
        }

        // Only the copy carries the proxy ports; the caller's original connect data keeps its own
        // ports.
        serverConnectData = serverConnectData.WithPorts(proxyTarget.ApiPort, proxyTarget.MediaPort);
        Log.Info($"Successfully set proxy target, inventory ID: {serverConnectData.InventoryId}, api port: {proxyTarget.ApiPort}");
        return (serverConnectData, LogOnResultCode.Success);
    }

    /// <summary>
    /// The event handler cannot await, so the async handling is started and left running;
    /// HandleOauthErrorAsync catches non-fatal exceptions itself.
    /// </summary>
    private void HandleOauthError(object sender, EventArgs eventArgs) =>
        HandleOauthErrorAsync(eventArgs).CrashOnFaulted();

    private async Task HandleOauthErrorAsync(EventArgs eventArgs)
    {
        try
        {
            // Other event argument types carry no URI and are ignored.
            if (eventArgs is not IamEventArgs iamEventArg)
            {
                return;
            }

            // The server is found by exact RemoteUri equality with the URI in the event.
            var remoteServer = remoteServerConnectionService.GetAllRemoteServerConnections().FirstOrDefault(x => x.RemoteUri == iamEventArg.Uri);
            if (remoteServer is null)
            {
                Log.Warn("Failed to find remote server to disconnect");
                return;
            }

            // Unlike the other log off paths, this one does not reload device tabs or cancel
            // pending jobs before disconnecting.
            remoteServerConnectionService.NotifyServersRemoving(new List<ServerId> { remoteServer.ServerId });
            await TryLogOffAsync(remoteServer);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Failed to logout with invalid refresh token {e}");
        }
    }

    private bool ShouldStopRemoteAccessV2ProxyTarget(LogOnResultCode logOnResultCode)
    {
        // We can log on to devices that don't support transport_mux_json_proxy (e.g. have an older firmware). In that case,
        // we want to hang on to the proxy target, since we'll need it when we try to log back on again to find the tokens.
        if (logOnResultCode is LogOnResultCode.Success or LogOnResultCode.ProtocolVersionMismatch)
        {
            // Both outcomes keep the proxy target; every other code stops it.
            return false;
        }

        return true;
    }

    private async Task CleanUpRemoteAccessV2Async(InventoryId inventoryId)
    {
        // A failed stop is only logged; the log on result is unaffected.
        if (!await proxyService.StopProxyingTargetAsync(inventoryId))
        {
            Log.Warn($"Failed to disconnect Telvonex Secure Remote Access v2 proxy for failed log on attempt {inventoryId}");
        }
    }

    private bool HasAccessToRemoteAccessV2Server(ServerConnectData serverConnectData)
    {
        // Matches on inventory id against the cached list, so the result depends on the last
        // refresh of remoteAccessV2Servers.
        return remoteAccessV2Servers.Any(server => server.ServerData.InventoryId == serverConnectData.InventoryId);
    }

    private static string FormatFileVersion(Version fileVersion)
    {
        // The minor part is padded to two digits and the build to three, while the major part is
        // not padded; 5.2.31 gives "5.02.031".
        return Txt.I($"{fileVersion.Major}.{fileVersion.Minor:00}.{fileVersion.Build:000}");
    }

    private static string ToJsonStringArray([CanBeNull] IReadOnlyList<int> failedConnectionPorts)
    {
        // A null list is sent as an empty JSON array, so the telemetry field is always a valid
        // array.
        if (failedConnectionPorts == null)
        {
            return "[]";
        }
        // Every port is labelled tcp whatever the transport, so ports 4000 and 4002 give
        // ["tcp:4000","tcp:4002"].
        return new StringBuilder()
            .Append('[')
            .Append(string.Join(",", failedConnectionPorts.Select(port => $"\"tcp:{port}\"")))
            .Append(']')
            .ToString();
    }

    private static string ToTelemetryString(CommunicationType communicationType)
    {
        // Any communication type other than the two listed is reported as "unknown".
        return communicationType switch
        {
            CommunicationType.Tcp => "tcp",
            CommunicationType.TcpViaApiGateway => "tcpViaApiGateway",
            _ => "unknown"
        };
    }

    private static bool IsUsingHttpProxy()
    {
        // Only the Internet Explorer HTTP proxy setting is checked; a non-null URI counts as using
        // a proxy.
        return ProxyHelper.GetIeHttpProxyUri() is not null;
    }
}
