/*
 * Fetches encoded snapshot frames for timeline scrubbing, grouped per tab. Views register a camera
 * with a callback under a tab id and get a key back. StartScrubbing and StopScrubbing flag which
 * registrations take part, and UpdateFrame records the latest position and starts at most one
 * fetch loop per tab. The loop asks the snapshot service for frames two cameras per call, hands
 * each frame to every registration of its camera, and repeats with the newest position until it
 * stops changing, then clears the tab's in-flight flag.
 */
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using Client.Common.UI.Controls.TimeLine;
using JetBrains.Annotations;
using WindowsClientApi.Common;
using WindowsClientApi.Video.RecordingSnapshot;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Views.Scrubbing.Private
{
    using Common.Cache.Cameras;

    [SingleInstance]
    internal class AggregatedScrubbingService : IAggregatedScrubbingService
    {
        private readonly IRecordingSnapshotService recordingSnapshotService;
        /// <summary>
        /// One ScrubbingState per tab id; a tab's entry exists from its first Register until its
        /// last registration is removed.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ScrubbingState> states = new ConcurrentDictionary<Guid, ScrubbingState>();

        public AggregatedScrubbingService(IRecordingSnapshotService recordingSnapshotService)
        {
            this.recordingSnapshotService = recordingSnapshotService;
        }

        public event EventHandler<ScrubbingStateEventArgs> ScrubbingStateChanged;
        
        public Guid Register(CameraModel camera, bool isExpanded, Action<EncodedScrubbingFrameEventArgs> action, Guid tabId)
        {
            // Each registration gets its own key, so one camera may be registered several times in
            // a tab and each copy is removed separately.
            var key = Guid.NewGuid();
            // The tab state's camera list is a plain List, so it is locked while it changes or a
            // frame round reads it.
            var tabState = this.states.GetOrAdd(tabId, new ScrubbingState());
            lock (tabState.CameraStates)
            {
                tabState.CameraStates.Add(new CameraState(key, camera, action) { IsExpanded = isExpanded });
            }
            return key;
        }

        public void Unregister(Guid key, Guid tabId)
        {
            ScrubbingState tabState;
            if (!this.states.TryGetValue(tabId, out tabState))
            {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            lock (tabState.CameraStates)
            {
                var cameraState = tabState.CameraStates.FirstOrDefault(c => c.Id == key);
                if (cameraState == null)
                {
                    Log.Warn("Camera state:{0} has not been registered for scrubbing", key);
                    return;
                }

                tabState.CameraStates.Remove(cameraState);
                // Once the empty tab entry is dropped, later calls for this tab log a warning and
                // do nothing until something registers under it again.
                if (!tabState.CameraStates.Any())
                {
                    ScrubbingState state;
                    this.states.TryRemove(tabId, out state);
                }
            }
        }

        public void SetIsExpanded(Guid key, Guid tabId, bool isExpanded)
        {
            // Guid.Empty keys are ignored without the warning that unknown keys produce.
            if (key == Guid.Empty)
            {
                return;
            }

            ScrubbingState tabState;
            if (!this.states.TryGetValue(tabId, out tabState))
            {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            var cameraState = tabState.CameraStates.FirstOrDefault(c => c.Id == key);
            if (cameraState == null)
            {
                Log.Warn("Camera state:{0} has not been registered for scrubbing", key);
                return;
            }

            cameraState.IsExpanded = isExpanded;
        }

        public void StartScrubbing(IReadOnlyList<CameraModel> cameras, Guid tabId)
        {
            ScrubbingState tabState;
            if (!this.states.TryGetValue(tabId, out tabState))
            {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            foreach (var cameraState in tabState.CameraStates)
            {
                // Only registrations whose camera is in the given list are flagged, and the others
                // keep their current flag. The event reports the requested list, not the flagged
                // registrations.
                if (cameras.Contains(cameraState.Camera))
                {
                    cameraState.IsScrubbing = true;
                }
            }

            this.ScrubbingStateChanged?.Invoke(this, new ScrubbingStateEventArgs(true, tabId, cameras.ToList()));
        }

        public void StopScrubbing(Guid tabId)
        {
            ScrubbingState tabState;
            if (!this.states.TryGetValue(tabId, out tabState))
            {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            // Stop clears every registration in the tab, and the event lists all registered
            // cameras, including repeats from multiple registrations of one camera.
            foreach (var cameraState in tabState.CameraStates)
            {
                cameraState.IsScrubbing = false;
            }

            this.ScrubbingStateChanged?.Invoke(this, new ScrubbingStateEventArgs(false, tabId, tabState.CameraStates.Select(s => s.Camera).ToList()));
        }

        public void UpdateFrame(DateTime pos, DateTime end, int zoomFactor, Guid tabId)
        {
            ScrubbingState state;
            if (!this.states.TryGetValue(tabId, out state))
            {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            // These are written before the in-flight check, so a running loop picks up the newest
            // position, end and zoom on its next round even when this call starts nothing.
            state.LastRequestTime = pos;
            state.EndDate = end;
            state.ZoomFactor = zoomFactor;

            // The flag is set here and cleared, under the same lock, by the round that finds no
            // newer position or by the wrapper when a fetch fails, so the next request still runs.
            lock (state)
            {
                if (state.IsSnapshotRequestOngoing)
                {
                    return;
                }

                state.IsSnapshotRequestOngoing = true;
            }

            // The loop runs off the calling thread, and the flag set above stays true until the
            // loop ends or fails.
            Task.Run(() => this.GetFrameInternalWrapperAsync(pos, state)).FailOnFaulted();
        }

        /// <summary>
        /// An exception not caught deeper clears the flag before it is rethrown, so one failed
        /// fetch does not block all later UpdateFrame calls for the tab.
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

                throw;
            }
        }

        private async Task GetFrameInternalAsync(DateTime pos, [NotNull] ScrubbingState state)
        {
            // When nothing in the tab is scrubbing, the round fetches nothing and the loop ends.
            if (!state.IsScrubbing)
            {
                lock (state)
                {
                    state.IsSnapshotRequestOngoing = false;
                }

                return;
            }

            // End and zoom are read fresh each round, so a repeated round uses whatever
            // UpdateFrame stored last.
            var end = state.EndDate;
            var zoomFactor = state.ZoomFactor;
            List<CameraState> cameraStates;
            lock (state.CameraStates)
            {
                // The list is copied under its lock, so Register and Unregister can run while the
                // fetch below is awaited.
                cameraStates = state.CameraStates.Where(c => c.IsScrubbing).Where(c => c.Camera.IsInTimelineLimit(pos, end)).ToList();
            }

            // Expanded registrations take priority: if any in range is expanded, only those are
            // fetched, otherwise all in range are.
            if (cameraStates.Any(c => c.IsExpanded))
            {
                cameraStates = cameraStates.Where(c => c.IsExpanded).ToList();
            }

            if (cameraStates.Any())
            {
                const int parallelism = 2;
                // Repeat registrations of one camera become a single request entry. For example,
                // five distinct cameras split into chunks of 2, 2 and 1, giving three service
                // calls that run together.
                var camerasList = cameraStates.Select(s => s.Camera).Distinct((l, r) => l == r).Select(c => new IdDto(c.ServerId, c.Id.Value)).ToList();
                var separated = Split(camerasList, parallelism);
                await Task.WhenAll(separated.Select(camera => this.UpdateEncodedSnapshotAsync(cameraStates, camera, pos, zoomFactor, CancellationToken.None)));
            }

            // Check if the scrubbing position has changed during snapshot exchange
            // if so, call snapshot service again.
            // Recurses until no newer position arrived during the fetch; each round fetches
            // only the latest position.
            DateTime next;
            lock (state)
            {
                // If the position is unchanged, the loop is done and the flag clears. For example,
                // a round fetches position A while UpdateFrame stores B and then C, and the next
                // round fetches only C.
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
                // The boolean argument is true when zoomFactor reaches a threshold that depends on
                // the count of registrations in this round, not the cameras in this chunk: 5000
                // for 16 or more, else 2500. With zoom 3000 it is false for 20 registrations and
                // true for 4.
                var frames = await this.recordingSnapshotService.GetEncodedSnapshotsAsync(cameras, SnapshotQualityRequestDto.Low, pos, zoomFactor >= (cameraStates.Count >= 16 ? 5000 : 2500), ct);

                // If all cameras have been cancelled, we just ignore this call altogether.
                if (!cameraStates.Any(c => c.IsScrubbing))
                {
                    return;
                }

                if (frames.Any())
                {
                    // Each frame is delivered on its own thread-pool task, so callbacks run off
                    // the UI thread and may run concurrently.
                    var asyncWork = frames.Select(frame => Task.Run(() => SendFrameToSnapshot(frame, cameraStates), ct));
                    await Task.WhenAll(asyncWork);
                }
            }
            catch (OperationCanceledException)
            {
                // Canceled. just ignore it
            }
            catch (CommunicationException ex)
            {
                // Connection errors are logged and swallowed, so the other chunks' frames are
                // still delivered and the loop goes on.
                Log.Warn($"Unable to communicate with server. {ex}");
            }
        }
        

        private static void SendFrameToSnapshot(SnapshotMediaFrame frame, IEnumerable<CameraState> cameraStates)
        {
            // Matching is by camera id, so every registration of that camera in the round receives
            // the frame; the args carry no tab id.
            foreach (var state in cameraStates.Where(c => (DbId)new CameraId(c.Camera) == (DbId)frame.CameraId))
            {
                state.UpdateScrubbingFrame.Invoke(new EncodedScrubbingFrameEventArgs(frame));
            }
        }

        private static IEnumerable<List<T>> Split<T>(List<T> items, int chunkSize)
        {
            // Five items with chunk size 2 yield ranges of 2, 2 and 1 items; an empty list yields
            // nothing.
            for (int i = 0; i < items.Count; i += chunkSize)
                yield return items.GetRange(i, Math.Min(chunkSize, items.Count - i));
        }
    }

    /// <summary>
    /// One registration: its key, camera and frame callback, plus the flags set by StartScrubbing,
    /// StopScrubbing and SetIsExpanded.
    /// </summary>
    internal class CameraState
    {
        public CameraState(Guid id, CameraModel camera, Action<EncodedScrubbingFrameEventArgs> updateScrubbingFrame)
        {
            this.Id = id;
            this.Camera = camera;
            this.UpdateScrubbingFrame = updateScrubbingFrame;
        }

        public Guid Id { get; }

        public CameraModel Camera { get; }

        public Action<EncodedScrubbingFrameEventArgs> UpdateScrubbingFrame { get; }

        public bool IsScrubbing { get; set; }

        public bool IsExpanded { get; set; }
    }

    /// <summary>
    /// Per-tab state. CameraStates is locked for list changes and copies, and the instance itself
    /// is locked for the in-flight flag and the last-position check.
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
        /// True while at least one registration in the tab is flagged for scrubbing; the fetch loop
        /// checks it at the start of each round.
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
