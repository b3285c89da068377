/*
 * Reduces the connection states of all known servers to one ReconnectionState and announces it
 * whenever a server is added, removed or changes connection state. The constructor subscribes to
 * all three server events, and no shown code unsubscribes. Each trigger is queued on a throttler
 * with a concurrency of one. Each run computes the state on a thread-pool thread, logs it, then
 * raises AnyReconnectionStateChanged and ReconnectionStateChanged together on the UI thread with
 * the same args. Server versions are carried along only for connection-state changes.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.UIDispatcher;

namespace Client.Common.Reconnection;

[SingleInstance]
public class ReconnectionService : IReconnectionService
{
    private readonly IServerInformationService serverInformationService;
    private readonly IDispatcherService dispatcherService;
    /// <summary>
    /// A concurrency of one keeps two recomputations from overlapping, so raised events are not
    /// interleaved.
    /// </summary>
    private readonly TaskThrottler sequentialTaskThrottler = new(maxConcurrency: 1);

    public ReconnectionService(
        IServerInformationService serverInformationService,
        IDispatcherService dispatcherService)
    {
        this.serverInformationService = serverInformationService;
        this.dispatcherService = dispatcherService;

        serverInformationService.ServerAdded += OnNumberServersChanged;
        serverInformationService.ServerRemoved += OnNumberServersChanged;
        serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
    }

    public event EventHandler<ReconnectionStateEventArgs> AnyReconnectionStateChanged;

    public event EventHandler<ReconnectionStateEventArgs> ReconnectionStateChanged;

    protected virtual void OnReconnectionStateChanged(ReconnectionStateEventArgs e)
    {
        RaiseEvent(AnyReconnectionStateChanged, e);
        RaiseEvent(ReconnectionStateChanged, e);
    }

    private void OnServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs e)
    {
        RaiseReconnectionStateChanged(e.ServerFileVersion, e.ServerProtocolVersion);
    }

    private void OnNumberServersChanged(object? sender, ServersChangedEventArgs e)
    {
        RaiseReconnectionStateChanged();
    }

    private void RaiseReconnectionStateChanged(Version? serverFileVersion = null, Version? serverProtocolVersion = null)
    {
        // The throttled task is not awaited; the server event handler returns before the state is
        // computed.
        sequentialTaskThrottler.Run(() => RaiseReconnectionStateChangedAsync(serverFileVersion, serverProtocolVersion)).CrashOnFaulted();
    }

    private Task RaiseReconnectionStateChangedAsync(Version? serverFileVersion = null, Version? serverProtocolVersion = null)
    {
        // The task completes only after the UI-thread dispatch has finished, because the async
        // lambda awaits it, so the throttler slot stays held until both events have been raised.
        return Task.Run(async () =>
        {
            var aggregatedState = GetAggregatedReconnectionState();

            Log.Info($"Reconnection state changed. Aggregated state: {aggregatedState}");

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                var args = new ReconnectionStateEventArgs(aggregatedState, serverFileVersion, serverProtocolVersion);
                OnReconnectionStateChanged(args);
            });
        });
    }

    /// <summary>
    /// Priority: any Connected wins, then any Connecting, otherwise Failed. For example,
    /// {Connecting, Connected} gives Connected, {Connecting, Disconnected} gives Reconnecting, and
    /// no servers at all gives Failed, since Any is false on an empty set.
    /// </summary>
    private ReconnectionState GetAggregatedReconnectionState()
    {
        var connectionStates = serverInformationService.GetAllConnectionStates().Values;

        if (connectionStates.Any(state => state == ServerConnectionState.Connected))
        {
            return ReconnectionState.Connected;
        }

        if (connectionStates.Any(state => state == ServerConnectionState.Connecting))
        {
            return ReconnectionState.Reconnecting;
        }

        return ReconnectionState.Failed;
    }

    private void RaiseEvent<T>(EventHandler<T>? handler, T e) where T : EventArgs
    {
        // A null handler means no subscribers, and the raise is skipped.
        handler?.Invoke(this, e);
    }
}
