/*
 * Represents one logged-on server session. The constructor copies identity and connection data
 * from the log-on result and measures clock skew against the server. RunSessionAsync may run once;
 * it listens for server events and republishes each one through the event messenger until the
 * caller cancels or listening fails. When it ends without a fault, a background task logs off,
 * disconnects the remote URI, and cancels the remote connection after a short pause. After a
 * fault, that cleanup is skipped.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Connection.Exceptions;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using System.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.ClientCommunication.Connection.Private.EventHandling;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Remoting;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Remoting;
using WindowsClientApi.Common.ServerManagement;

namespace Telvonex.ClientCommunication.Connection.Private;

class Session : ISession
{
    readonly ILog log = Log.Create();
    readonly ISessionFacade sessionFacade;
    readonly IServerEventReceiver serverEventReceiver;
    readonly IServerEventMessenger serverEventMessenger;
    readonly IRemotingClient remotingClient;
    bool hasStarted;
    /// <summary>
    /// RunSessionAsync awaits this rather than the listener directly, so cancelling the caller's
    /// token can end the wait even while listening continues.
    /// </summary>
    readonly TaskCompletionSource<object> runSessionTcs = new();

    public Session(ISessionFacade sessionFacade,
        IServerEventReceiver serverEventReceiver,
        IServerEventMessenger serverEventMessenger,
        IRemotingClient remotingClient,
        LogOnDto logOnDto,
        CommunicationType communicationType,
        int port,
        IReadOnlyList<(CommunicationType CommunicationType, int Port)> failedConnectionAttempts,
        RemoteUri remoteUri)
    {
        string sessionId = logOnDto.SessionId;
        log.Debug("Constructing for session id: {0}", sessionId);
        RemoteUri = remoteUri;
        this.sessionFacade = sessionFacade;
        this.serverEventReceiver = serverEventReceiver;
        this.serverEventMessenger = serverEventMessenger;
        this.remotingClient = remotingClient;
        ServerId = logOnDto.ServerId;
        ServerName = logOnDto.ServerFriendlyName;

        ServerUtcTimeSpanDifference = TimeSpan.Zero;

        // Get the time skew between the client and the server from LogOnDto, and log a warning if the difference is too big.
        if (!logOnDto.ServerUtcTime.Equals(DateTime.MinValue))
        {
            // A positive value means the server clock is ahead. For example, a server time of
            // 10:10 against a client time of 10:00 gives +10 minutes, whose Duration exceeds 8
            // minutes and triggers the warning; -10 minutes warns the same way. When the server
            // sent DateTime.MinValue, the difference stays zero.
            ServerUtcTimeSpanDifference = logOnDto.ServerUtcTime - DateTime.UtcNow;
            if (ServerUtcTimeSpanDifference.Duration() > TimeSpan.FromMinutes(8))
            {
                Log.Warn("Server {0} has a utc time difference of {1} which may result in unexpected behaviors.", ServerName, ServerUtcTimeSpanDifference);
            }
        }

        UserSid = logOnDto.UserSid;
        CommunicationType = communicationType;
        Port = port;
        FailedConnectionAttempts = failedConnectionAttempts;
    }

    public ServerId ServerId { get; }
    public string ServerName { get; }
    public TimeSpan ServerUtcTimeSpanDifference { get; }
    public string UserSid { get; }

    public CommunicationType CommunicationType { get; }

    public int Port { get; }

    public IReadOnlyList<(CommunicationType, int)> FailedConnectionAttempts { get; }

    public RemoteUri RemoteUri { get; }
    static readonly TimeSpan RemoteAccessLingerTime = TimeSpan.FromSeconds(5);

    public async Task RunSessionAsync(CancellationTokenSource remoteConnectionCts, CancellationToken ct)
    {
        log.Info("Session started - ServerId:{0}, CommunicationType:{1}", ServerId, CommunicationType);
        // A second call fails here, after the start message has already been logged.
        Asserter.Requires(!hasStarted, "This method may only run once");
        hasStarted = true;

        using CancellationTokenRegistration _ = ct.Register(() => runSessionTcs.TrySetCanceled());

        // A separate source lets the finally block stop the listener however the wait ends,
        // including caller cancellation.
        CancellationTokenSource eventCts = new();
        runSessionTcs.TrySetOutcome(ListenForEventsAsync(eventCts.Token));
        bool hasSessionFaulted = false;

        try
        {
            await runSessionTcs.Task;
        }
        catch (SessionFaultedException)
        {
            // A faulted session skips log-off and disconnect in the finally block, and the
            // exception still reaches the caller.
            hasSessionFaulted = true;
            throw;
        }
        finally
        {
            await eventCts.CancelAsync();

            // Cleanup runs after normal completion or cancellation. It is started without
            // awaiting, so RunSessionAsync returns right away.
            if (!hasSessionFaulted)
            {
                // We are closing remote and local sessions in the background to not affect user upon client exit.
                CloseSessionAsync(remoteConnectionCts).CrashOnFaulted();
            }
        }
    }

    async Task ListenForEventsAsync(CancellationToken ct)
    {
        try
        {
            // Each batch of received events is handed to HandleServerEventsReceived.
            Telvonex.Core.Threading.Progress<IEnumerable<ServerEventArgs>> progress = new(HandleServerEventsReceived);
            await serverEventReceiver.ListenForEventsAsync(progress, RemoteUri, ct);
        }
        catch (CommunicationException e)
        {
            log.Warn(e);
            // Only CommunicationException is translated here. It becomes a SessionFaultedException
            // carrying the server id, which RunSessionAsync uses to skip cleanup.
            throw new SessionFaultedException("Server event listening failed", ServerId, e);
        }
    }

    void HandleServerEventsReceived(IEnumerable<ServerEventArgs> serverEvents)
    {
        foreach (ServerEventArgs serverEventArgs in serverEvents)
        {
            log.Debug("Publish Server event argument: {0}", serverEventArgs.ServerId);
            serverEventMessenger.Publish(serverEventArgs);
        }
    }

    async Task CloseSessionAsync(CancellationTokenSource remoteConnectionCts)
    {
        try
        {
            Log.Info("Logging off from session");
            // CancellationToken.None keeps the log-off from being cut short by any caller
            // cancellation.
            await sessionFacade.LogOffAsync(ServerId, CancellationToken.None);
        }
        catch(CommunicationException e)
        {
            // Only communication failures are swallowed here; the finally block disconnects and
            // cancels either way.
            Log.Warn("Logging off from server failed: {0}", e.Message);
        }

        finally
        {
            remotingClient.Disconnect(RemoteUri);

            // Current design doesn't pass the RemoteUri with the LogoffRequest, so now the server has no way of knowing which session to release.
            // To avoid this problem, we cancel the tasks which holds the session and after the session is released we cancel remote connection.
            // The remote access solution has some reliance on this: via events it gets certain information and uses it to deduce the remote client state. (RAS-682).
            // As time went for remote access we need a task canceled that can communicate behind the back of the server. (RAS-949)
            await Task.Delay(RemoteAccessLingerTime);
            // The caller's remote connection source is cancelled only after the five-second
            // linger, once the session has been released.
            await remoteConnectionCts.CancelAsync();
        }
    }
}
