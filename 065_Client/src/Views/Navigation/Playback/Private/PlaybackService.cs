/*
 * Tracks playback state per tab, keyed by tab id: the tab's aggregated timeline and the cameras
 * registered to it. Camera registration is batched. The first register or unregister sets
 * IsCamerasUpdating and posts one UI-thread update at Render priority, and later calls join it
 * until it runs and clears the flag. The update snapshots the cameras, removes duplicates,
 * placeholders and unlicensed devices, sorts by name, and hands the result to the timeline.
 * Licence changes and IsPlaceholder changes trigger the same recompute at ContextIdle. Stream and
 * selection calls are forwarded to the tab's timeline, or dropped if there is none. The Request
 * methods only raise events tagged with the tab id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.LicenseHandling;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Navigation.Playback.Private
{
    [SingleInstance]
    internal class PlaybackService : IPlaybackService
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ILicenseSubscriptionService licenseService;
        /// <summary>
        /// One entry per tab. RegisterPlayback or RegisterCamera creates it, and only
        /// UnregisterPlayback removes it. Access is guarded by syncLock.
        /// </summary>
        private readonly IDictionary<Guid, PlaybackTabState> states = new Dictionary<Guid, PlaybackTabState>();
        private readonly object syncLock = new object();

        public PlaybackService(IDispatcherService dispatcherService, ILicenseSubscriptionService licenseService)
        {
            this.dispatcherService = dispatcherService;
            this.licenseService = licenseService;
            licenseService.LicenseStatusChanged += OnLicenseStatusChanged;
        }

        public event EventHandler<AggregatedTimelineEventArgs> CurrentRecordingChanged;
        public event EventHandler<CameraSelectionEventArgs> CameraSelectionChanged;
        public event EventHandler<SpeedRatioEventArgs> SpeedRatioChanged;
        public event EventHandler<Telvonex.Core.Threading.EventArgs<Guid>> PlayStarted;

        public bool GetIsPaused(Guid tabId)
        {
            var t = GetTimeline(tabId);
            // Buffering is reported as paused too; an unknown tab gives false.
            return t?.IsPaused == true || t?.IsBuffering == true;
        }

        /// <summary>
        /// An unknown tab, or one without a timeline, falls back to the current UTC time; the
        /// playback rate likewise falls back to 1.
        /// </summary>
        public DateTime GetPosition(Guid tabId) => GetTimeline(tabId)?.GetCurrentPosition() ?? DateTime.UtcNow;

        public double GetPlaybackRate(Guid tabId) => GetTimeline(tabId)?.PlaybackRate ?? 1;

        public IReadOnlyList<EventModel> GetCurrentEvents(Guid tabId, CameraModel camera)
        {
            var t = GetTimeline(tabId);
            var currentEvents = t?.CurrentEvents ?? new Dictionary<CameraModel, IReadOnlyList<EventModel>>();
            // A missing tab or camera yields a new empty list rather than null; lookup depends on
            // CameraModel equality as a dictionary key.
            if (!currentEvents.ContainsKey(camera))
            {
                return new List<EventModel>();
            }
            return currentEvents[camera];
        }

        public IReadOnlyList<RecordingModel> GetCurrentRecordings(Guid tabId, CameraModel camera)
        {
            var t = GetTimeline(tabId);
            var currentRecordings = t?.CurrentRecordings ?? new Dictionary<CameraModel, IReadOnlyList<RecordingModel>>();
            if (!currentRecordings.ContainsKey(camera))
            {
                return new List<RecordingModel>();
            }
            return currentRecordings[camera];
        }

        public void RegisterPlayback(IAggregatedTimelineViewModel timeline)
        {
            lock (syncLock)
            {
                // Creating the state here means RegisterPlayback and RegisterCamera can arrive in
                // either order for a tab.
                var state = GetState(timeline.TabId, true);
                state.AggregatedTimelineViewModel = timeline;
            }
        }

        public void UnregisterPlayback(Guid tabId)
        {
            lock (syncLock)
            {
                states.Remove(tabId);
            }
        }

        public void RegisterCamera(CameraModel camera, Guid tabId)
        {
            lock (syncLock)
            {
                var state = GetState(tabId, true);
                // The same camera can be added more than once; SetCameras collapses duplicates by
                // CameraId.
                state.Cameras.Add(camera);
                // Removing before adding keeps a single subscription of this handler per camera,
                // even when the camera is registered in several tabs.
                camera.PropertyChanged -= CameraOnPropertyChanged;
                camera.PropertyChanged += CameraOnPropertyChanged;

                // Batching example: three RegisterCamera calls before the UI thread runs the
                // posted work produce one dispatch and one SetCameras.
                if (!state.IsCamerasUpdating)
                {
                    state.IsCamerasUpdating = true;
                    BeginUpdate(tabId);
                }
            }
        }

        public void UnregisterCamera(CameraModel camera, Guid tabId)
        {
            lock (syncLock)
            {
                camera.PropertyChanged -= CameraOnPropertyChanged;

                var state = GetState(tabId);
                state?.Cameras.Remove(camera);

                // An unknown tab schedules no update.
                if (state != null && !state.IsCamerasUpdating)
                {
                    state.IsCamerasUpdating = true;
                    BeginUpdate(tabId);
                }
            }
        }

        public void RegisterStreamStarting(Guid id, Guid tabId) => GetTimeline(tabId)?.RegisterStreamStarting(id);

        public void UnregisterStreamStarting(Guid id, Guid tabId) => GetTimeline(tabId)?.UnregisterStreamStarting(id);

        public void RegisterStream(Guid id, IStreamController controller, RecordingModel recordingModel, CameraModel camera, Guid tabId)
        {
            GetTimeline(tabId)?.RegisterStream(id, controller, recordingModel, camera);
        }

        public void UnregisterStream(Guid id, Guid tabId) => GetTimeline(tabId)?.UnregisterStream(id);

        public void SelectCamera(CameraModel camera, Guid tabId) => GetTimeline(tabId)?.SelectCamera(camera);

        public void UnselectCamera(CameraModel camera, Guid tabId) => GetTimeline(tabId)?.UnselectCamera(camera);

        public void RequestRecordingChanged(TimelineEventArgs e, bool forceReconnection, Guid tabId)
        {
            CurrentRecordingChanged?.Invoke(this, new AggregatedTimelineEventArgs(tabId, e, forceReconnection));
        }

        public void RequestCameraSelection(IEnumerable<CameraModel> cameras, Guid tabId)
        {
            CameraSelectionChanged?.Invoke(this, new CameraSelectionEventArgs(tabId, cameras));
        }

        public void RequestSpeedRateChange(double rate, Guid tabId)
        {
            SpeedRatioChanged?.Invoke(this, new SpeedRatioEventArgs(rate, tabId));
        }

        public void RequestPlayStarted(Guid tabId)
        {
            PlayStarted?.Invoke(this, new Telvonex.Core.Threading.EventArgs<Guid>(tabId));
        }

        private void BeginUpdate(Guid tabId)
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                PlaybackTabState state;
                lock (syncLock)
                {
                    state = GetState(tabId);
                    if (state == null)
                        return;
                    // The flag is cleared under the lock before SetCameras runs, so a registration
                    // arriving meanwhile queues a fresh update instead of being lost.
                    state.IsCamerasUpdating = false;
                }

                SetCameras(state);
            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        private void SetCameras(PlaybackTabState state)
        {
            List<CameraModel> snapshot;
            // Copied under the lock so filtering and the licence checks run without holding it.
            lock (syncLock)
                snapshot = state.Cameras.ToList();

            // Example: [B, A, A2, P], where A2 shares A's CameraId and P is a placeholder, becomes
            // [A, B] if A and B are licensed.
            var cameras = snapshot
                .Distinct((l, r) => new CameraId(l) == new CameraId(r))
                .Where(c => !c.IsPlaceholder && licenseService.IsDeviceLicensed(c.Device.MacAddress, c.ServerId))
                .OrderBy(c => c.Name)
                .ToList();

            // If no timeline is registered yet for the tab, the computed list is dropped.
            state.AggregatedTimelineViewModel?.SetCameras(cameras);
        }

        private IAggregatedTimelineViewModel GetTimeline(Guid tabId)
        {
            lock (syncLock)
                return GetState(tabId)?.AggregatedTimelineViewModel;
        }

        /// <summary>
        /// Callers must hold syncLock. Without forceCreate, an unknown tab returns null; with it,
        /// an empty state is stored and returned.
        /// </summary>
        private PlaybackTabState GetState(Guid tabId, bool forceCreate = false)
        {
            if (!states.ContainsKey(tabId))
            {
                if (forceCreate == false)
                    return null;

                var newState = new PlaybackTabState();
                states.Add(tabId, newState);
                return newState;
            }

            return states[tabId];
        }

        private void OnLicenseStatusChanged(object sender, Telvonex.Core.Threading.EventArgs<LicenseStatus> e)
        {
            // Locks on syncLock, so this is excluded from the other methods guarded by syncLock.
            lock (syncLock)
            {
                foreach (var state in states.Values)
                {
                    // Only tabs whose timeline is in playback mode are recomputed, each on the UI
                    // thread.
                    if (state.AggregatedTimelineViewModel?.IsPlaybackMode == true)
                    {
                        dispatcherService.BeginDispatchOnUIThread(() =>
                        {
                            SetCameras(state);
                        }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                    }
                }
            }
        }

        private void CameraOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(CameraModel.IsPlaceholder))
                return;

            lock (syncLock)
            {
                // A tab is refreshed when its camera list contains the sender by equality;
                // SetCameras itself runs later on the UI thread.
                foreach (var state in states.Values.Where(s => s.Cameras.Contains(sender as CameraModel)))
                {
                    dispatcherService.BeginDispatchOnUIThread(() =>
                    {
                        SetCameras(state);
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                }
            }
        }
    }

    /// <summary>
    /// Mutable per-tab record; PlaybackService reads and writes its camera list under its own
    /// syncLock.
    /// </summary>
    public class PlaybackTabState
    {
        public PlaybackTabState()
        {
            Cameras = new List<CameraModel>();
        }

        public IAggregatedTimelineViewModel AggregatedTimelineViewModel { get; set; }
        public IList<CameraModel> Cameras { get; set; }
        /// <summary>
        /// True while a camera update is queued on the UI thread and has not started yet.
        /// </summary>
        public bool IsCamerasUpdating { get; set; }
    }
}
