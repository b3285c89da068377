/*
 * Turns timeline positions into encoded snapshot frames for the cameras registered in each tab,
 * and delivers each frame to the callback of its camera's registration. Register and Unregister
 * keep a per-tab camera list in a concurrent dictionary, and every other call needs a registered
 * tab or it logs a warning and returns. StartScrubbing and StopScrubbing set the per-camera
 * scrubbing flags and raise ScrubbingStateChanged. UpdateFrame stores the newest position and
 * starts a fetch chain on the thread pool if none is running. The chain requests frames for the
 * eligible cameras two at a time and repeats until it has fetched the latest stored position.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using Client.Common.UI.Controls.TimeLine;
using CommunicationException = System.ServiceModel.CommunicationException;
using WindowsClientApi.Video.RecordingSnapshot;

namespace Client.Recordings.Scrubbing.Private {
    [SingleInstance]
    internal class AggregatedScrubbingService : IAggregatedScrubbingService {
        public event EventHandler<ScrubbingStateEventArgs> ScrubbingStateChanged;
        
        private readonly IRecordingSnapshotService recordingSnapshotService;
        private readonly IRecordingSnapshotFacade recordingSnapshotFacade;
        /// <summary>
        /// Keyed by tab id; each entry holds that tab's registrations and the latest requested
        /// position, end date, zoom factor and camera lists.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ScrubbingState> states = new();

        public AggregatedScrubbingService(
            IRecordingSnapshotService recordingSnapshotService,
            IRecordingSnapshotFacade recordingSnapshotFacade) {
            this.recordingSnapshotService = recordingSnapshotService;
            this.recordingSnapshotFacade = recordingSnapshotFacade;
        }

        /// <summary>
        /// The returned key is what Unregister, SetIsExpanded and SetShowOverlays look up.
        /// Registering the same camera twice gives two entries with two keys, and both receive its
        /// frames.
        /// </summary>
        public Guid Register(
            CameraModel camera,
            bool isExpanded,
            Action<EncodedScrubbingFrameEventArgs> action,
            Guid tabId) {
            var id = Guid.NewGuid();

            // The tab state is created by the first registration and removed by Unregister once
            // its last camera is gone. The camera list is locked while it changes or a frame
            // round copies it.
            var scrubbingState = states.GetOrAdd(tabId, new ScrubbingState());
            lock (scrubbingState.CameraStates) {
                scrubbingState.CameraStates.Add(new CameraState(id, camera, action) {
                    IsExpanded = isExpanded
                });
            }

            return id;
        }

        /// <summary>
        /// Removing the last camera drops the tab's whole state, including the stored position, so
        /// later calls for that tab warn until a camera registers again. A chain already running
        /// keeps its own reference to the dropped state.
        /// </summary>
        public void Unregister(Guid key, Guid tabId) {
            if (!states.TryGetValue(tabId, out var scrubbingState)) {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            lock (scrubbingState.CameraStates) {
                var state = scrubbingState.CameraStates.FirstOrDefault(c => c.Id == key);

                if (state is null) {
                    Log.Warn("Camera state:{0} has not been registered for scrubbing", key);
                    return;
                }

                scrubbingState.CameraStates.Remove(state);

                if (!scrubbingState.CameraStates.Any()) {
                    states.TryRemove(tabId, out _);
                }
            }
        }

        public void SetIsExpanded(Guid key, Guid tabId, bool isExpanded) {
            // An empty key is ignored without a warning.
            if (key == Guid.Empty) {
                return;
            }

            if (!states.TryGetValue(tabId, out var scrubbingState)) {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            var state = scrubbingState.CameraStates.FirstOrDefault(c => c.Id == key);

            if (state is null) {
                Log.Warn("Camera state:{0} has not been registered for scrubbing", key);
                return;
            }

            state.IsExpanded = isExpanded;
        }

        /// <summary>
        /// The flag is sent with each snapshot request made for this camera.
        /// </summary>
        public void SetShowOverlays(Guid scrubbingKey, Guid tabId, bool showOverlays) {
            if (scrubbingKey == Guid.Empty) {
                return;
            }

            if (!states.TryGetValue(tabId, out var scrubbingState)) {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            var state = scrubbingState.CameraStates.FirstOrDefault(c => c.Id == scrubbingKey);

            if (state is null) {
                Log.Warn("Camera state:{0} has not been registered for scrubbing", scrubbingKey);
                return;
            }

            state.ShowOverlays = showOverlays;
        }

        /// <summary>
        /// Only registered cameras found in the given list are marked, and the others keep their
        /// flag. The event carries the given list as passed, registered or not.
        /// </summary>
        public void StartScrubbing(IReadOnlyList<CameraModel> cameras, Guid tabId) {
            if (!states.TryGetValue(tabId, out var state)) {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            foreach (var cameraState in state.CameraStates.Where(cs => cameras.Contains(cs.Camera))) {
                cameraState.IsScrubbing = true;
            }

            ScrubbingStateChanged?.Invoke(this,
                new ScrubbingStateEventArgs(true, tabId, cameras.ToList()));
        }

        /// <summary>
        /// Every camera of the tab is cleared, so a running chain finds no scrubbing camera on its
        /// next pass, clears the ongoing flag and ends.
        /// </summary>
        public void StopScrubbing(Guid tabId) {
            if (!states.TryGetValue(tabId, out var state)) {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            foreach (var cameraState in state.CameraStates) {
                cameraState.IsScrubbing = false;
            }

            ScrubbingStateChanged?.Invoke(this,
                new ScrubbingStateEventArgs(false, tabId,
                    state.CameraStates.Select(s => s.Camera).ToList()));
        }

        public void UpdateFrame(
            DateTime pos,
            DateTime end,
            int zoomFactor,
            IReadOnlyCollection<CameraModel> camerasToIgnore,
            IReadOnlyCollection<CameraModel> hiddenCameras,
            Guid tabId) {
            if (!states.TryGetValue(tabId, out var state)) {
                Log.Warn("Tabid:{0} has not been registered for scrubbing", tabId);
                return;
            }

            // The values are stored even when a chain is already running, so that its next pass
            // can pick them up.
            state.LastRequestTime = pos;
            state.LastCamerasToIgnore = camerasToIgnore;
            state.LastHiddenCameras = hiddenCameras;
            state.EndDate = end;
            state.ZoomFactor = zoomFactor;

            // While a chain is running, later positions only overwrite the stored values and start
            // no new task. The flag is cleared under the same lock by the pass that ends on the
            // latest position, so a position stored meanwhile is never left unfetched.
            lock (state) {
                if (state.IsSnapshotRequestOngoing) {
                    return;
                }

                state.IsSnapshotRequestOngoing = true;
            }

            // The caller does not await the fetch; UpdateFrame returns once the chain is queued.
            Task.Run(() => GetFrameInternalWrapperAsync(pos, state, camerasToIgnore, hiddenCameras))
                .CrashOnFaulted();
        }

        /// <summary>
        /// On success the chain clears the ongoing flag itself, so only the failure path is handled
        /// here.
        /// </summary>
        private async Task GetFrameInternalWrapperAsync(
            DateTime pos,
            ScrubbingState state,
            IReadOnlyCollection<CameraModel> camerasToIgnore,
            IReadOnlyCollection<CameraModel> hiddenCameras) {
            try {
                await GetFrameInternalAsync(pos, camerasToIgnore, hiddenCameras, state);
            } catch {
                // The flag is reset when the fetch throws, so the next UpdateFrame can start a new
                // chain.
                lock (state) {
                    state.IsSnapshotRequestOngoing = false;
                }

                throw;
            }
        }

        /// <summary>
        /// One pass fetches frames for pos and then checks whether a newer position arrived
        /// meanwhile. For example, a chain starts at 10:00 and 10:01 and 10:02 arrive during the
        /// fetch. LastRequestTime is then 10:02, so the next pass fetches 10:02 and 10:01 is never
        /// fetched.
        /// </summary>
        private async Task GetFrameInternalAsync(
            DateTime pos,
            IReadOnlyCollection<CameraModel> camerasToIgnore,
            IReadOnlyCollection<CameraModel> hiddenCameras,
            ScrubbingState state) {
            if (!state.IsScrubbing) {
                lock (state) {
                    state.IsSnapshotRequestOngoing = false;
                }

                return;
            }

            // End and zoom come from the state on each pass, while pos and the camera lists come
            // from the arguments.
            var end = state.EndDate;
            var zoomFactor = state.ZoomFactor;
            
            List<CameraState> registeredStates;
            // A copy taken under the lock lets Register and Unregister change the list while the
            // fetch runs.
            lock (state.CameraStates) {
                registeredStates = state.CameraStates.ToList();
            }

            var cameraStates = registeredStates.Where(c =>
                    c.IsScrubbing && !camerasToIgnore.Contains(c.Camera) &&
                    !hiddenCameras.Contains(c.Camera) &&
                    TimelineLimitHelper.IsInTimelineLimit(c.Camera, pos, end))
                .ToList();

            // Both helpers work on all registered cameras: those left out of the fetch get an
            // empty frame, and hidden ones get the access-denied marker.
            ClearIgnoredCameras(registeredStates, cameraStates, hiddenCameras);
            MarkHiddenCamerasAsAccessDenied(registeredStates, hiddenCameras);

            // If any eligible camera is expanded, only the expanded ones are fetched. The other
            // eligible cameras get nothing this pass, so they keep their last frame because
            // clearing already ran.
            if (cameraStates.Any(c => c.IsExpanded)) {
                cameraStates = cameraStates.Where(c => c.IsExpanded).ToList();
            }

            if (cameraStates.Any()) {
                // The threshold is 5000 for 16 or more cameras and 2500 otherwise. With zoom 3000,
                // ten cameras use delta frames and twenty do not.
                var useDeltaFrames = zoomFactor >= (cameraStates.Count >= 16 ? 5000 : 2500);
                // Cameras go in pairs, one request per pair, all running at once. Five cameras
                // make requests of 2, 2 and 1, and the pass waits for all of them.
                await Task.WhenAll(Split(cameraStates, 2).Select(camera =>
                    UpdateEncodedSnapshotAsync(camera, pos, useDeltaFrames, CancellationToken.None)));
            }

            DateTime next;
            IReadOnlyCollection<CameraModel> nextCamerasToIgnore;
            IReadOnlyCollection<CameraModel> nextHiddenCameras;
            // This check uses the same lock as UpdateFrame. Either UpdateFrame sees the flag still
            // set and its position is read here, or it sees the flag cleared and starts a new
            // chain.
            lock (state) {
                if (state.LastRequestTime == pos) {
                    state.IsSnapshotRequestOngoing = false;
                    return;
                }

                next = state.LastRequestTime;
                nextCamerasToIgnore = state.LastCamerasToIgnore;
                nextHiddenCameras = state.LastHiddenCameras;
            }

            // A null hidden list stored by UpdateFrame is treated as empty.
            await GetFrameInternalAsync(next, nextCamerasToIgnore,
                nextHiddenCameras ?? Array.Empty<CameraModel>(), state);
        }

        /// <summary>
        /// Cameras that are not scrubbing, are ignored, or fall outside the timeline limit all get
        /// a null frame here.
        /// </summary>
        private static void ClearIgnoredCameras(
            IEnumerable<CameraState> registeredStates,
            List<CameraState> cameraStates,
            IReadOnlyCollection<CameraModel> hiddenCameras) {
            foreach (var cameraState in registeredStates.Where(cs =>
                         !cameraStates.Contains(cs) && !hiddenCameras.Contains(cs.Camera))) {
                cameraState.UpdateScrubbingFrame(new EncodedScrubbingFrameEventArgs(null));
            }
        }

        /// <summary>
        /// Hidden cameras get this marker on every pass, whatever their scrubbing flag.
        /// </summary>
        private static void MarkHiddenCamerasAsAccessDenied(
            IEnumerable<CameraState> registeredStates,
            IReadOnlyCollection<CameraModel> hiddenCameras) {
            foreach (var cs in registeredStates.Where(cs => hiddenCameras.Contains(cs.Camera))) {
                cs.UpdateScrubbingFrame(new EncodedScrubbingFrameEventArgs(null) { IsAccessDenied = true });
            }
        }

        /// <summary>
        /// Cameras without an id are left out of the request. Cancellation is swallowed, and
        /// communication errors are logged. Any other exception ends the chain, and the wrapper
        /// resets the ongoing flag.
        /// </summary>
        private async Task UpdateEncodedSnapshotAsync(
            IReadOnlyCollection<CameraState> cameraStates,
            DateTime pos,
            bool useDeltaFrames,
            CancellationToken ct) {
            try {
                var watch = Stopwatch.StartNew();
                var queries = cameraStates.Where(s => s.Camera.Id.HasValue)
                    .Select(s => new SnapshotRequestDto((Guid)s.Camera.ServerId, s.Camera.Id.Value, SnapshotQualityRequestDto.Highest, pos, useDeltaFrames,
                        s.ShowOverlays)).ToList();
                var frames = await recordingSnapshotFacade.GetSnapshotFramesAsync(queries, ct);
                var duration = watch.Elapsed;

                var frameCount = frames.Sum(f => f.MediaFrames.Count);
                
                Log.Debug($"Fetched {frameCount} frames {(useDeltaFrames ? "with" : "without")} delta frames for {cameraStates.Count} cameras in {duration.TotalSeconds} seconds");

                // If every camera of the pair stopped scrubbing during the request, the fetched
                // frames are dropped.
                if (!cameraStates.Any(c => c.IsScrubbing)) {
                    return;
                }

                // Frames without media are skipped. Each remaining frame is delivered on its own
                // thread-pool task, so callbacks can run at the same time on pool threads.
                if (frames.Any()) {
                    await Task.WhenAll(frames.Where(f => !f.MediaFrames.IsEmpty())
                        .Select(frame =>
                            Task.Run(() => SendFrameToSnapshot(frame, cameraStates), ct)));
                }
            }
            catch (OperationCanceledException) {
            }
            catch (CommunicationException ex) {
                Log.Warn($"Unable to communicate with server. {ex}");
            }
        }

        /// <summary>
        /// A frame is matched by camera id and server id, so every registration of that camera in
        /// the group receives it.
        /// </summary>
        private static void SendFrameToSnapshot(SnapshotMediaFrameDto frame, IEnumerable<CameraState> cameraStates) {
            foreach (var s in cameraStates.Where(c =>
                         new CameraId(c.Camera.Id, c.Camera.ServerId) == new CameraId(frame.CameraId, (ServerId)frame.ServerId))) {
                s.UpdateScrubbingFrame(new EncodedScrubbingFrameEventArgs(MediaFrameConverter.To(frame)));
            }
        }

        /// <summary>
        /// Yields consecutive slices of at most chunkSize items; an empty list yields none. Seven
        /// items with size 2 give 2, 2, 2, 1.
        /// </summary>
        private static IEnumerable<List<T>> Split<T>(List<T> items, int chunkSize) {
            for (var i = 0; i < items.Count; i += chunkSize) {
                yield return items.GetRange(i, Math.Min(chunkSize, items.Count - i));
            }
        }
    }
}
