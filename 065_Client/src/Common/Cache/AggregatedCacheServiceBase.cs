using System.Collections.Concurrent;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.Threading;

namespace Client.Common.Cache
{
    /// <summary>
    /// Keeps one ServerCacheInfo per server. It flushes a server when the server is added and when
    /// it becomes Connected from any other state. It drops the server's info on removal, Stop and
    /// Clear.
    /// </summary>
    public abstract class AggregatedCacheServiceBase : IAggregatedCacheService
    {
        private readonly ConcurrentDictionary<ServerId, ServerCacheInfo> cacheInfos = new ConcurrentDictionary<ServerId, ServerCacheInfo>();
        private readonly IServerInformationService serverInformationService;
        private readonly Func<ServerCacheInfo> cacheInfoProvider;

        protected AggregatedCacheServiceBase(IServerInformationService serverInformationService, Func<ServerCacheInfo> cacheInfoProvider)
        {
            this.serverInformationService = serverInformationService;
            this.cacheInfoProvider = cacheInfoProvider;
        }

        /// <summary>
        /// Issued after a flush has been performed.
        /// </summary>
        public event EventHandler<FlushPerformedEventArgs> FlushPerformed;

        /// <summary>
        /// True when no servers are tracked, because All over an empty set is true.
        /// </summary>
        public bool IsAllServersFlushed()
        {
            return cacheInfos.Values.All(i => i.IsFlushed);
        }

        /// <summary>
        /// False when no servers are tracked.
        /// </summary>
        public bool IsAnyServerFlushed()
        {
            return cacheInfos.Values.Any(i => i.IsFlushed);
        }

        public bool IsServerFlushed(ServerId serverId)
        {
            return cacheInfos.TryGetValue(serverId, out var info)
                   && info.IsFlushed;
        }

        public bool IsServerFlushing(ServerId serverId)
        {
            return cacheInfos.TryGetValue(serverId, out var info)
                   && info.IsFlushing;
        }

        /// <summary>
        /// Only events raised after subscription are handled. Servers already known at this point
        /// get no cache info from Start.
        /// </summary>
        public virtual void Start()
        {
            Log.Info($"Starting {GetType().Name}");

            serverInformationService.ServerAdded += OnServerAdded;
            serverInformationService.ServerRemoved += OnServerRemoved;
            serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
        }

        /// <summary>
        /// Unsubscribes before clearing, so no event can add a server back while the infos are
        /// being removed.
        /// </summary>
        public virtual void Stop()
        {
            Log.Info($"Stopping {GetType().Name}");

            serverInformationService.ServerAdded -= OnServerAdded;
            serverInformationService.ServerRemoved -= OnServerRemoved;
            serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;

            ClearServerCacheInfos();
        }

        public virtual void Clear()
        {
            Log.Info($"Clearing {GetType().Name}");

            ClearServerCacheInfos();
        }

        /// <summary>
        /// Creates info for an unknown server. Existing info, including its IsFlushed state, is
        /// left unchanged.
        /// </summary>
        internal void AddServerCacheInfo(ServerId serverId)
        {
            cacheInfos.AddOrUpdate(serverId, id => cacheInfoProvider(), (id, info) => info);
        }

        /// <summary>
        /// On server added event.
        /// </summary>
        /// <param name="serverId">ServerId added.</param>
        protected virtual void OnServerAdded(ServerId serverId)
        {
        }

        /// <summary>
        /// On server removed event.
        /// </summary>
        /// <param name="serverId">Server removed.</param>
        protected virtual void OnServerRemoved(ServerId serverId)
        {
        }

        /// <summary>
        /// On server reconnected event.
        /// </summary>
        /// <param name="serverId">Reconnected ServerId.</param>
        protected virtual void OnServerReconnected(ServerId serverId)
        {
        }

        /// <summary>
        /// Everything that should be done right after a server becomes reconnecting.
        /// </summary>
        /// <param name="serverId">Reconnecting ServerId.</param>
        protected virtual void OnServerReconnecting(ServerId serverId)
        {
            // Any immediate tasks that should be done when a server becomes reconnecting.
        }

        /// <summary>
        /// Returns false for a server without cache info. The token is cancelled once that server's
        /// info is removed.
        /// </summary>
        protected bool TryGetCancellationToken(ServerId serverId, out CancellationToken ct)
        {
            if (!cacheInfos.TryGetValue(serverId, out var cacheInfo))
            {
                ct = default;
                return false;
            }

            ct = cacheInfo.Token;
            return true;
        }

        /// <summary>
        /// Request a utility cache flush.
        /// </summary>
        /// <returns>
        /// Task that completes when the flushing is done.
        /// Check IsServerFlushed to see if anything was actually performed.
        /// </returns>
        protected async Task FlushAsync(ServerId serverId, params object[] parameters)
        {
            // The token is read before queuing. If the server is removed while the request waits,
            // the request is cancelled.
            if (!cacheInfos.TryGetValue(serverId, out var cacheInfo))
            {
                Log.Warn($"Cache info for {serverId} does not exist, cannot flush cache of type: {GetType().Name}");
                return;
            }

            var ct = cacheInfo.Token;
            await cacheInfo.FlushThrottler.RunAsync(() => FlushAsync(serverId, ct, parameters), ct);
        }

        /// <summary>
        /// Request a utility cache flush.
        /// </summary>
        /// <returns>A task that completes when the flush is done. Raises the event FlushPerformed after a successful flush.</returns>
        private Task FlushAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
        {
            // Runs on the thread pool, so FlushPerformed is raised off the UI thread.
            return Task.Run(async () =>
            {
                // Checked again because the info may have been removed while this request waited
                // in the throttler.
                if (!cacheInfos.TryGetValue(serverId, out var cacheInfo))
                {
                    Log.Debug($"Cache info for {serverId} does not exist, cannot flush cache of type: {GetType().Name}");
                    return;
                }

                // We don't want to flush a server that has been removed from the client.
                if (!serverInformationService.Contains(serverId))
                {
                    Log.Debug($"Server {serverId} is not connected, cannot flush cache of type: {GetType().Name}");
                    return;
                }

                var flushSucceeded = false;

                try
                {
                    Log.Info($"Flushing {GetType().Name} for server {serverId}");
                    cacheInfo.IsFlushing = true;

                    ct.ThrowIfCancellationRequested();

                    // Flush the utility cache.
                    await FlushInternalAsync(serverId, ct, parameters);

                    // IsFlushed is only set on success. A cancelled or failed flush leaves the
                    // previous value in place.
                    cacheInfo.IsFlushed = true;
                    Log.Info($"Flushed {GetType().Name} for server {serverId}");
                    flushSucceeded = true;
                }
                catch (OperationCanceledException)
                {
                    Log.Debug($"Cancelled flushing of {GetType().Name} for server {serverId}");
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed flushing of {GetType().Name} for server {serverId}: {e}");
                }
                finally
                {
                    cacheInfo.IsFlushing = false;

                    // Listeners are told only about successful flushes. Cancellations and failures
                    // are only logged.
                    if (flushSucceeded)
                    {
                        FlushPerformed?.Invoke(this, new FlushPerformedEventArgs(serverId, serverInformationService.IsConnected(serverId)));
                    }
                }

            }, ct);
        }

        /// <summary>
        /// Internal method for flushing the specific cache for this server
        /// </summary>
        protected abstract Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters);

        /// <summary>
        /// Cancels before disposing, so flushes still holding the token observe the cancellation.
        /// </summary>
        private void RemoveCacheInfo(ServerId serverId)
        {
            if (!cacheInfos.TryRemove(serverId, out var cacheInfo))
            {
                return;
            }

            cacheInfo.Cancel();
            cacheInfo.Dispose();
        }

        private void ClearServerCacheInfos()
        {
            // Iterates a snapshot, because RemoveCacheInfo removes entries from the dictionary.
            foreach (var serverId in cacheInfos.Keys.ToList())
            {
                RemoveCacheInfo(serverId);
            }
        }

        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // State changes for servers without cache info are ignored.
            if (!cacheInfos.TryGetValue(e.ServerId, out var cacheInfo))
            {
                return;
            }

            // Server goes from Connected to Reconnecting.
            if (e.NewConnectionState == ServerConnectionState.Reconnecting &&
                e.PreviousConnectionState == ServerConnectionState.Connected)
            {
                OnServerReconnecting(e.ServerId);
            }
            // Server goes from a non-connected state to Connected.
            else if (e.NewConnectionState == ServerConnectionState.Connected &&
                     e.PreviousConnectionState != ServerConnectionState.Connected)
            {
                // The reconnect hook runs before the flush is queued. The flush itself runs
                // asynchronously.
                OnServerReconnected(e.ServerId);

                // Plain server connect or server reconnect after Reconnecting.
                var ct = cacheInfo.Token;
                cacheInfo.FlushThrottler.RunAsync(() => FlushAsync(e.ServerId, ct), ct).CrashOnFaulted();
            }
        }

        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // The subclass hook runs before the info is removed and its token cancelled.
            foreach (var serverId in e.ServerIds)
            {
                OnServerRemoved(serverId);
                RemoveCacheInfo(serverId);

                // Raised without a flush, so listeners learn that this server's data was cleared.
                // The flag reflects the current connection state.
                FlushPerformed?.Invoke(this, new FlushPerformedEventArgs(serverId, serverInformationService.IsConnected(serverId)));
            }
        }

        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                // Make sure, the server is reset with respect to historical data
                var cacheInfo = cacheInfos.AddOrUpdate(serverId, id => cacheInfoProvider(), 
                    (id, info) =>
                    {
                        info.IsFlushed = false;
                        return info;
                    });

                var ct = cacheInfo.Token;
                // The subclass hook runs before the flush is queued.
                OnServerAdded(serverId);
                cacheInfo.FlushThrottler.RunAsync(() => FlushAsync(serverId, ct), ct).CrashOnFaulted();
            }
        }
    }

    /// <summary>
    /// Event arguments for flushing.
    /// </summary>
    public class FlushPerformedEventArgs : EventArgs
    {
        /// <summary>
        /// Associated server.
        /// </summary>
        public ServerId ServerId { get; }

        /// <summary>
        /// Indicates if the server is connected.
        /// If server is not connected, the flush never took place, but was cleared.
        /// </summary>
        public bool IsServerConnected { get; }

        /// <summary>
        /// IsServerConnected defaults to true when not given.
        /// </summary>
        public FlushPerformedEventArgs(ServerId serverId, bool isServerConnected = true)
        {
            ServerId = serverId;
            IsServerConnected = isServerConnected;
        }
    }

    /// <summary>
    /// Tracking of flushing for a specific server.
    /// </summary>
    public sealed class ServerCacheInfo : IDisposable
    {
        private CancellationTokenSource? cts = new();

        public ServerCacheInfo(ISequenceTaskThrottler flushThrottler)
        {
            FlushThrottler = flushThrottler;
        }

        public ISequenceTaskThrottler FlushThrottler { get; }

        /// <summary>
        /// After Dispose, an already-cancelled token is returned, so any later flush request is
        /// cancelled at once.
        /// </summary>
        public CancellationToken Token
        {
            get
            {
                var ct = cts?.Token;

                if (ct.HasValue)
                {
                    return ct.Value;
                }

                using var c = new CancellationTokenSource();
                c.Cancel();
                return c.Token;
            }
        }

        /// <summary>
        /// Indicates if cache has been flushed for this server.
        /// </summary>
        public bool IsFlushed { get; set; }

        /// <summary>
        /// Indicates if server is currently flushing.
        /// </summary>
        public bool IsFlushing { get; set; }

        /// <summary>
        /// Cancels the processing.
        /// </summary>
        public void Cancel()
        {
            cts?.Cancel();
        }

        /// <summary>
        /// Sets the source to null so that Token falls back to a cancelled token.
        /// </summary>
        public void Dispose()
        {
            cts?.Dispose();
            cts = null;
        }
    }
}
