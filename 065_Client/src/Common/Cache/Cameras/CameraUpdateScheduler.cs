namespace Client.Common.Cache.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Debounces rapid camera-changed events to avoid flooding downstream listeners.
    /// </summary>
    internal class CameraUpdateScheduler : IDisposable
    {
        private const int DebounceDelayMs = 100;

        /// <summary>
        /// Ids collected while suppression is off; drained by the timer callback.
        /// </summary>
        private readonly HashSet<CameraId> pendingIds = new HashSet<CameraId>();
        /// <summary>
        /// Ids received during suppression; moved to the pending batch when the last scope ends.
        /// </summary>
        private readonly HashSet<CameraId> deferredIds = new HashSet<CameraId>();
        private readonly object syncLock = new object();
        private readonly Timer debounceTimer;
        private int suppressionDepth;
        private bool disposed;

        public CameraUpdateScheduler()
        {
            this.debounceTimer = new Timer(_ => this.OnDebounceElapsed(), null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Fired with the batched set of camera IDs once the debounce window elapses.
        /// </summary>
        public event Action<IReadOnlyCollection<CameraId>> BatchReady;

        /// <summary>
        /// Adds camera IDs to the pending batch and (re)starts the debounce timer.
        /// When suppression is active, IDs are queued for replay when the last suppression scope is disposed.
        /// </summary>
        public void Schedule(IEnumerable<CameraId> cameraIds)
        {
            lock (this.syncLock)
            {
                // After disposal scheduling is ignored, so no batch is raised from a disposed
                // scheduler.
                if (this.disposed)
                {
                    return;
                }

                if (this.suppressionDepth > 0)
                {
                    foreach (var id in cameraIds)
                    {
                        this.deferredIds.Add(id);
                    }

                    return;
                }

                foreach (var id in cameraIds)
                {
                    this.pendingIds.Add(id);
                }
            }

            // Runs outside the lock; each call pushes the deadline back by 100 ms, so a steady
            // stream of calls spaced under 100 ms delays the batch until the stream pauses.
            this.RestartDebounceTimer();
        }

        /// <summary>
        /// Dispatches camera IDs immediately, bypassing the debounce timer and suppression.
        /// </summary>
        public void ScheduleImmediate(IEnumerable<CameraId> cameraIds)
        {
            // Null or empty input raises nothing; the event runs synchronously on the caller's
            // thread.
            var ids = cameraIds?.ToList();
            if (ids != null && ids.Any())
            {
                this.BatchReady?.Invoke(ids);
            }
        }

        /// <summary>
        /// Enters a nested suppression scope. While at least one scope is active,
        /// IDs passed to <see cref="Schedule"/> are deferred rather than dispatched.
        /// Returns an <see cref="IDisposable"/> that ends this reference; the scheduler
        /// replays deferred IDs when depth returns to zero.
        /// </summary>
        public IDisposable BeginSuppress()
        {
            lock (this.syncLock)
            {
                // Depth counts nested scopes; ids are held until every scope has been disposed.
                this.suppressionDepth++;
            }

            return new SuppressionScope(this);
        }

        public void Dispose()
        {
            lock (this.syncLock)
            {
                if (this.disposed)
                {
                    return;
                }

                this.disposed = true;
                this.debounceTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                this.debounceTimer?.Dispose();
                this.pendingIds.Clear();
                this.deferredIds.Clear();
            }
        }

        private void EndSuppress()
        {
            // The batch is copied under the lock and replayed after releasing it, because Schedule
            // takes the same lock and restarts the timer.
            List<CameraId> toReplay = null;
            lock (this.syncLock)
            {
                this.suppressionDepth--;
                // Only the outermost scope replays; inner scopes just lower the depth.
                if (this.suppressionDepth == 0 && this.deferredIds.Any())
                {
                    toReplay = this.deferredIds.ToList();
                    this.deferredIds.Clear();
                }
            }

            if (toReplay != null)
            {
                // Replayed ids go through the debounce window rather than firing at once.
                this.Schedule(toReplay); // re-enter; suppressionDepth is 0 so dispatches normally
            }
        }

        private void RestartDebounceTimer()
        {
            try
            {
                this.debounceTimer.Change(DebounceDelayMs, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
                // Timer was disposed concurrently — safe to ignore.
            }
        }

        private void OnDebounceElapsed()
        {
            List<CameraId> batch;
            lock (this.syncLock)
            {
                // Returning when empty covers a timer tick that arrives after the batch was
                // already taken or the scheduler was disposed.
                if (this.disposed || !this.pendingIds.Any())
                {
                    return;
                }

                batch = this.pendingIds.ToList();
                this.pendingIds.Clear();
            }

            if (batch.Any())
            {
                // Raised outside the lock on a thread-pool thread, so handlers may call Schedule
                // without deadlocking.
                this.BatchReady?.Invoke(batch);
            }
        }

        private sealed class SuppressionScope : IDisposable
        {
            private readonly CameraUpdateScheduler scheduler;
            private bool disposed;

            public SuppressionScope(CameraUpdateScheduler scheduler)
            {
                this.scheduler = scheduler;
            }

            public void Dispose()
            {
                // Guards against double disposal, which would otherwise lower the depth twice and
                // unbalance the count.
                if (!this.disposed)
                {
                    this.disposed = true;
                    this.scheduler.EndSuppress();
                }
            }
        }
    }
}
