/*
 * Coordinates timeline scrubbing for many cameras grouped by tab: it fetches encoded recording
 * snapshots and passes each frame to every callback registered for that camera. Callers Register
 * cameras per tab to get keys, mark cameras as scrubbing with StartScrubbing, then call
 * UpdateFrame repeatedly as the position moves. UpdateFrame only stores the latest position and
 * starts at most one background fetch loop per tab. That loop keeps fetching until the position it
 * just finished equals the latest requested one, so positions that arrive in between are skipped.
 * Per-tab data lives in a ScrubbingState, whose camera list is locked while it is read or changed.
 */
namespace Client.Recording.Scrubbing.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Client.Common;
    using Client.Common.Cameras.Data;
    using Client.Common.Snapshots;
    using Client.Common.UI.Controls.TimeLine;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.RecordingSnapshot;

    [SingleInstance]
    internal class AggregatedScrubbingService : IAggregatedScrubbingService
    {
        private readonly IRecordingSnapshotService recordingSnapshotService;

        /// <summary>
        /// Keyed by tab id. The first Register for a tab creates the entry, and Unregister removes
        /// it when the tab's last camera goes.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ScrubbingState> states = new ConcurrentDictionary<Guid, ScrubbingState>();

        public AggregatedScrubbingService(IRecordingSnapshotService recordingSnapshotService)
        {
            this.recordingSnapshotService = recordingSnapshotService;
        }

        public event EventHandler<ScrubbingStateEventArgs> ScrubbingStateChanged;

        public Guid Register(CameraModel camera, bool isExpanded, Action<EncodedScrubbingFrameEventArgs> action, Guid tabId)
        {
            // A fresh key is made on every call, so the same camera can be registered twice in one
            // tab, and Unregister removes only the entry with the given key.
            var key = Guid.NewGuid();
            // GetOrAdd builds a new ScrubbingState even when the tab already exists, but only the
            // stored instance is used.
            var state = this.states.GetOrAdd(tabId, new ScrubbingState());

            lock (state.CameraStates)
            {
                state.CameraStates.Add(new CameraState(key, camera, action) { IsExpanded = isExpanded });
            }

            return key;
        }

        public void Unregister(Guid key, Guid tabId)
        {
            if (!this.states.TryGetValue(tabId, out var state))
            {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            lock (state.CameraStates)
            {
                var cameraState = state.CameraStates.FirstOrDefault(c => c.Id == key);
                if (cameraState == null)
                {
                    Log.Warn("Camera state:{0} has not been registered for scrubbing", key);
                    return;
                }

                state.CameraStates.Remove(cameraState);

                // Once the tab entry is removed, later calls for that tab log a warning and return
                // until a camera is registered again.
                if (!state.CameraStates.Any())
                {
                    this.states.TryRemove(tabId, out var _);
                }
            }
        }

        public void SetIsExpanded(Guid key, Guid tabId, bool isExpanded)
        {
            // An empty key returns silently, with no warning logged.
            if (key == Guid.Empty)
            {
                return;
            }

            if (!this.states.TryGetValue(tabId, out var state))
            {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            var cameraState = state.CameraStates.FirstOrDefault(c => c.Id == key);
            if (cameraState == null)
            {
                Log.Warn("Camera state:{0} has not been registered for scrubbing", key);
                return;
            }

            cameraState.IsExpanded = isExpanded;
        }

        public void StartScrubbing(IReadOnlyList<CameraModel> cameras, Guid tabId)
        {
            if (!this.states.TryGetValue(tabId, out var state))
            {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            foreach (var cameraState in state.CameraStates)
            {
                // Membership uses the list's Contains, so matching depends on CameraModel
                // equality.
                if (cameras.Contains(cameraState.Camera))
                {
                    cameraState.IsScrubbing = true;
                }
            }

            // The event is raised even when no registered camera was in the list.
            this.ScrubbingStateChanged?.Invoke(this, new ScrubbingStateEventArgs(true, tabId));
        }

        public void StopScrubbing(Guid tabId)
        {
            if (!this.states.TryGetValue(tabId, out var state))
            {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            foreach (var cameraState in state.CameraStates)
            {
                // Stopping clears every camera in the tab, not only the ones passed to
                // StartScrubbing.
                cameraState.IsScrubbing = false;
            }

            this.ScrubbingStateChanged?.Invoke(this, new ScrubbingStateEventArgs(false, tabId));
        }

        public void UpdateFrame(DateTime pos, DateTime end, int zoomFactor, Guid tabId)
        {
            if (!this.states.TryGetValue(tabId, out var state))
            {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            // The latest position is stored before the ongoing check. A call that arrives while a
            // fetch runs is therefore not lost: the running loop sees it when it compares
            // LastRequestTime.
            state.LastRequestTime = pos;
            state.EndDate = end;
            state.ZoomFactor = zoomFactor;

            // The check and the set happen under the state lock, so only one caller starts the
            // fetch loop for a tab.
            lock (state)
            {
                if (state.IsSnapshotRequestOngoing)
                {
                    return;
                }

                state.IsSnapshotRequestOngoing = true;
            }

            // The loop task is handed to FailOnFaulted instead of being awaited, so UpdateFrame
            // returns to its caller immediately.
            Task.Run(() => this.GetFrameInternalWrapperAsync(pos, state)).FailOnFaulted();
        }

        /// <summary>
        /// The flag must be cleared when the request fails, otherwise a failed request would block all later
        /// UpdateFrame calls for the tab.
        /// </summary>
        private async Task GetFrameInternalWrapperAsync(DateTime pos, ScrubbingState state)
        {
            try
            {
                await this.GetFrameInternalAsync(pos, state);
            }
            catch
            {
                lock (state)
                {
                    state.IsSnapshotRequestOngoing = false;
                }

                // Rethrowing after the flag is cleared lets the fault still reach the task handed
                // to FailOnFaulted.
                throw;
            }
        }

        private async Task GetFrameInternalAsync(DateTime pos, ScrubbingState state)
        {
            // If no camera in the tab is scrubbing, the loop clears the flag and ends without
            // fetching.
            if (!state.IsScrubbing)
            {
                lock (state)
                {
                    state.IsSnapshotRequestOngoing = false;
                }

                return;
            }

            // End and zoom are read once per round, so every chunk in the round uses the same
            // values even if UpdateFrame changes them.
            var end = state.EndDate;
            var zoomFactor = state.ZoomFactor;

            List<CameraState> cameraStates;
            lock (state.CameraStates)
            {
                // The filtered copy is taken under the lock, so later steps work on a stable list
                // while Register or Unregister change the original.
                cameraStates = state.CameraStates.Where(c => c.IsScrubbing).Where(c => c.Camera.IsInTimelineLimit(pos, end)).ToList();
            }

            // Expanded cameras take priority. For example, with four matching cameras and one of
            // them expanded, only the expanded camera is requested.
            if (cameraStates.Any(c => c.IsExpanded))
            {
                cameraStates = cameraStates.Where(c => c.IsExpanded).ToList();
            }

            if (cameraStates.Any())
            {
                // Duplicates are removed so each camera is requested only once. Every registration
                // for that camera still receives the frame, because the full cameraStates list is
                // passed on.
                var camerasDtos = cameraStates.Select(s => s.Camera)
                                              .Distinct((l, r) => l == r)
                                              .Select(c => new IdDto((Guid)c.ServerId, (int)c.Id))
                                              .ToList();

                // Chunks of two are fetched concurrently. For example, five cameras give requests
                // of 2, 2 and 1, and the round ends when all of them finish.
                var camerasSplitted = Split(camerasDtos, 2);
                await Task.WhenAll(camerasSplitted.Select(camera => this.UpdateEncodedSnapshotAsync(cameraStates, camera, pos, zoomFactor, CancellationToken.None)));
            }

            DateTime next;
            lock (state)
            {
                // If no newer position arrived during the round, the flag is cleared and the loop
                // ends. For example, if 10:01 and 10:02 arrive while 10:00 is being fetched, the
                // next round fetches only 10:02.
                if (state.LastRequestTime == pos)
                {
                    state.IsSnapshotRequestOngoing = false;
                    return;
                }

                next = state.LastRequestTime;
            }

            await this.GetFrameInternalAsync(next, state);
        }

        private async Task UpdateEncodedSnapshotAsync(IReadOnlyCollection<CameraState> cameraStates, IReadOnlyList<IdDto> cameras, DateTime pos, int zoomFactor, CancellationToken ct)
        {
            try
            {
                // The delta threshold counts every camera state in the round, not just this chunk.
                // With 10 states, zoom 3000 uses delta frames (threshold 2500); with 20 states,
                // zoom 3000 does not (threshold 5000).
                var useDelta = zoomFactor >= (cameraStates.Count >= 16 ? 5000 : 2500);
                var encodedSnapshots = await this.recordingSnapshotService.GetEncodedSnapshotsAsync(cameras, SnapshotQualityRequestDto.Low, pos, useDelta, ct);

                // If every state in the round stopped scrubbing while the request was pending, the
                // frames are dropped.
                if (cameraStates.All(c => !c.IsScrubbing))
                {
                    return;
                }

                if (encodedSnapshots.Any())
                {
                    // Each frame is delivered on its own pool task, so callbacks for different
                    // frames may run at the same time.
                    var results = encodedSnapshots.Select(frame => Task.Run(() => SendFrameToSnapshot(frame, cameraStates), ct));
                    await Task.WhenAll(results);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (CommunicationException ex)
            {
                // Communication failures are logged and swallowed, so other chunks and later
                // rounds still run.
                Log.Warn($"Unable to communicate with server. {ex}");
            }
        }

        private static void SendFrameToSnapshot(SnapshotMediaFrame frame, IEnumerable<CameraState> cameraStates)
        {
            // Frames are matched to registrations by converting each camera to a CameraId and then
            // a DbId and comparing it with the frame's camera id.
            foreach (var cameraState in cameraStates.Where(c => (DbId)new CameraId(c.Camera) == frame.CameraId))
            {
                cameraState.UpdateScrubbingFrame(new EncodedScrubbingFrameEventArgs(frame));
            }
        }

        private static IEnumerable<List<T>> Split<T>(List<T> items, int chunkSize)
        {
            for (int i = 0; i < items.Count; i += chunkSize)
            {
                // The last chunk is shorter: with 5 items and size 2, the ranges are (0,2), (2,2)
                // and (4,1).
                yield return items.GetRange(i, Math.Min(chunkSize, items.Count - i));
            }
        }
    }

    /// <summary>
    /// Per-tab scrubbing data. The object itself is the lock for the request flag and the
    /// LastRequestTime comparison, and CameraStates is the lock for its own contents.
    /// </summary>
    internal class ScrubbingState
    {
        public ScrubbingState()
        {
            this.CameraStates = new List<CameraState>();
            this.LastRequestTime = DateTime.MinValue;
        }

        public DateTime EndDate { get; set; }

        public DateTime LastRequestTime { get; set; }

        public bool IsSnapshotRequestOngoing { get; set; }

        public IList<CameraState> CameraStates { get; }

        /// <summary>
        /// The tab counts as scrubbing while any of its cameras is scrubbing.
        /// </summary>
        public bool IsScrubbing
        {
            get
            {
                lock (this.CameraStates)
                {
                    return this.CameraStates.Any(c => c.IsScrubbing);
                }
            }
        }

        public int ZoomFactor { get; set; }
    }
}
