/*
 * Keeps one playback state per tab id, holding that tab's timeline view model and the cameras
 * registered for it, and forwards stream, selection, speed and play requests. Every read or write
 * of the states dictionary happens under syncLock. Adding or removing a camera schedules at most
 * one pending refresh per tab on the UI thread. That refresh removes duplicate cameras, drops
 * placeholder and unlicensed ones, sorts the rest by name and hands them to the timeline. License
 * changes and camera IsPlaceholder changes run the same refresh. Start subscribes to license
 * events and Stop unsubscribes; both pick the source with the same toggle.
 */
namespace Client.Views.Tab.Playback.Private
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Threading;

    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.MediaEngine.Streaming.Events;
    using Telvonex.UI.UIDispatcher;

    using Client.Common;
    using Client.Common.Cameras.Data;
    using Client.Common.LicenseHandling;
    using Client.Common.LicenseHandlingNew;
    using Client.Common.UI.Controls.TimeLine;

    using CA.Core.FeatureToggling;

    [SingleInstance]
    internal class PlaybackService : IPlaybackService
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ILicenseInformationService licenseInformationService;
        private readonly ILicenseSubscriptionService licenseSubscriptionService;

        /// <summary>
        /// One entry per tab, created on demand by GetState with forceCreate and removed only by
        /// UnregisterPlayback.
        /// </summary>
        private readonly IDictionary<Guid, PlaybackTabState> states = new Dictionary<Guid, PlaybackTabState>();
        /// <summary>
        /// Guards the states dictionary and each state's Cameras list and IsCamerasUpdating flag.
        /// </summary>
        private readonly object syncLock = new object();

        public PlaybackService(IDispatcherService dispatcherService, ILicenseInformationService licenseInformationService,
            ILicenseSubscriptionService licenseSubscriptionService)
        {
            this.dispatcherService = dispatcherService;
            this.licenseInformationService = licenseInformationService;
            this.licenseSubscriptionService = licenseSubscriptionService;
        }

        public event EventHandler<AggregatedTimelineEventArgs> CurrentRecordingChanged;

        public event EventHandler<CameraSelectionEventArgs> CameraSelectionChanged;

        public event EventHandler<SpeedRatioEventArgs> SpeedRatioChanged;

        public event EventHandler<EventArgs<Guid>> PlayStarted;

        public void Start()
        {
            // Start and Stop test the same toggle, so the handler is detached from the same
            // service it was attached to as long as the toggle keeps its value between the calls.
            if (DevelopmentFeatures.ACSP)
            {
                licenseInformationService.LicenseInformationChanged += this.OnLicenseStatusChanged;
            }
            else
            {
                licenseSubscriptionService.LicenseStatusChanged += this.OnLicenseStatusChanged;
            }
        }

        public void Stop()
        {
            if (DevelopmentFeatures.ACSP)
            {
                licenseInformationService.LicenseInformationChanged -= this.OnLicenseStatusChanged;
            }
            else
            {
                licenseSubscriptionService.LicenseStatusChanged -= this.OnLicenseStatusChanged;
            }
        }

        public bool GetIsPaused(Guid tabId)
        {
            var timeline = this.GetTimeline(tabId);
            // A buffering timeline counts as paused; a tab with no registered timeline reports
            // false.
            return timeline is not null && (timeline.IsPaused || timeline.IsBuffering);
        }

        public DateTime GetPosition(Guid tabId)
        {
            // Without a registered timeline the current UTC time is returned, and GetPlaybackRate
            // below falls back to 1.0.
            return this.GetTimeline(tabId)?.GetCurrentPosition() ?? DateTime.UtcNow;
        }

        public double GetPlaybackRate(Guid tabId)
        {
            return this.GetTimeline(tabId)?.PlaybackRate ?? 1.0;
        }

        public IReadOnlyList<EventModel> GetCurrentEvents(Guid tabId, CameraModel camera)
        {
            IReadOnlyList<EventModel>? events;
            // The empty dictionary fallback lets a missing timeline and an unknown camera both end
            // in a new empty list instead of null.
            if ((this.GetTimeline(tabId)?.CurrentEvents ?? new Dictionary<CameraModel, IReadOnlyList<EventModel>>()).TryGetValue(camera, out events))
            {
                return events;
            }

            return new List<EventModel>();
        }

        public IReadOnlyList<RecordingModel> GetCurrentRecordings(Guid tabId, CameraModel camera)
        {
            IReadOnlyList<RecordingModel>? recordings;
            if ((this.GetTimeline(tabId)?.CurrentRecordings ?? new Dictionary<CameraModel, IReadOnlyList<RecordingModel>>()).TryGetValue(camera, out recordings))
            {
                return recordings;
            }

            return new List<RecordingModel>();
        }

        public void RegisterPlayback(IAggregatedTimelineViewModel timeline)
        {
            lock (this.syncLock)
            {
                // Creates the state if no camera was registered yet; registering again for the
                // same tab replaces the view model but keeps the camera list. It does not schedule
                // a camera refresh by itself.
                var state = this.GetState(timeline.TabId, true);
                state.AggregatedTimelineViewModel = timeline;
            }
        }

        public void UnregisterPlayback(Guid tabId)
        {
            lock (this.syncLock)
            {
                this.states.Remove(tabId);
            }
        }

        public void RegisterCamera(CameraModel camera, Guid tabId)
        {
            lock (this.syncLock)
            {
                var state = this.GetState(tabId, true);
                // The list accepts the same camera more than once; SetCameras collapses duplicates
                // later.
                state.Cameras.Add(camera);

                // Removing before adding leaves exactly one subscription of this handler per
                // camera, even when the camera is registered repeatedly or for several tabs.
                camera.PropertyChanged -= this.CameraOnPropertyChanged;
                camera.PropertyChanged += this.CameraOnPropertyChanged;

                // Coalesces refreshes: if five cameras are registered in a row, the first sets the
                // flag and schedules one update, and the other four only extend the list that the
                // update snapshots.
                if (!state.IsCamerasUpdating)
                {
                    state.IsCamerasUpdating = true;
                    this.BeginUpdate(tabId);
                }
            }
        }

        public void UnregisterCamera(CameraModel camera, Guid tabId)
        {
            lock (this.syncLock)
            {
                camera.PropertyChanged -= this.CameraOnPropertyChanged;
                // No forceCreate here, so for an unknown tab the call only detaches the handler.
                var state = this.GetState(tabId);
                state?.Cameras.Remove(camera);

                if (state != null && !state.IsCamerasUpdating)
                {
                    state.IsCamerasUpdating = true;
                    this.BeginUpdate(tabId);
                }
            }
        }

        public void RegisterStreamStarting(Guid id, Guid tabId)
        {
            // Stream and selection calls are forwarded to the tab's timeline outside the lock and
            // silently ignored when none is registered.
            this.GetTimeline(tabId)?.RegisterStreamStarting(id);
        }

        public void UnregisterStreamStarting(Guid id, Guid tabId)
        {
            this.GetTimeline(tabId)?.UnregisterStreamStarting(id);
        }

        public void RegisterStream(Guid id, IStreamController controller, RecordingModel recordingModel, CameraModel camera, Guid tabId)
        {
            this.GetTimeline(tabId)?.RegisterStream(id, controller, recordingModel, camera);
        }

        public void UnregisterStream(Guid id, Guid tabId)
        {
            this.GetTimeline(tabId)?.UnregisterStream(id);
        }

        public void SelectCamera(CameraModel camera, Guid tabId)
        {
            this.GetTimeline(tabId)?.SelectCamera(camera);
        }

        public void UnselectCamera(CameraModel camera, Guid tabId)
        {
            this.GetTimeline(tabId)?.UnselectCamera(camera);
        }

        public void RequestRecordingChanged(TimelineEventArgs e, bool forceReconnection, Guid tabId)
        {
            // The Request methods only raise events tagged with the tab id; handlers run
            // synchronously on the caller's thread.
            this.CurrentRecordingChanged?.Invoke(this, new AggregatedTimelineEventArgs(tabId, e, forceReconnection));
        }

        public void RequestCameraSelection(IEnumerable<CameraModel> cameras, Guid tabId)
        {
            this.CameraSelectionChanged?.Invoke(this, new CameraSelectionEventArgs(tabId, cameras));
        }
        
        public void RequestSpeedRateChange(double rate, Guid tabId)
        {
            this.SpeedRatioChanged?.Invoke(this, new SpeedRatioEventArgs(rate, tabId));
        }

        public void RequestPlayStarted(Guid tabId)
        {
            this.PlayStarted?.Invoke(this, new EventArgs<Guid>(tabId));
        }
        
        private void BeginUpdate(Guid tabId)
        {
            Log.Debug($"Beginning camera update for timeline with tabId {tabId}");

            this.dispatcherService.BeginDispatchOnUIThread(
                () =>
                {
                    PlaybackTabState state;
                    lock (this.syncLock)
                    {
                        var tempState = this.GetState(tabId);
                        if (tempState == null)
                        {
                            // The tab was unregistered before the UI callback ran, so there is
                            // nothing to refresh.
                            return;
                        }
                        state = tempState;
                        // The flag is cleared before SetCameras, so a camera registered while the
                        // refresh runs schedules a new update instead of being lost.
                        state.IsCamerasUpdating = false;
                    }
                    this.SetCameras(state);
                },
                DispatcherPriority.Render);
        }

        private void SetCameras(PlaybackTabState state)
        {
            // Snapshot taken under syncLock, because other threads change Cameras under it.
            List<CameraModel> cameras;
            lock (this.syncLock)
            {
                cameras = state.Cameras.ToList();
            }

            Log.Debug($"Amount of cameras before disctinct filtering: {cameras.Count}");

            // Cameras with equal CameraId values collapse to one entry, placeholders and
            // unlicensed devices are dropped, and the result is ordered by Name.
            var filteredCameras = cameras.Distinct((l, r) => new CameraId(l) == new CameraId(r))
                .Where(c => !c.IsPlaceholder && this.IsDeviceLicensed(c))
                .OrderBy(c => c.Name)
                .ToList();

            Log.Debug($"Setting {filteredCameras.Count} cameras to the timeline state.");
            // Runs outside the lock; if the cameras arrived before a timeline was registered,
            // nothing is set.
            state.AggregatedTimelineViewModel?.SetCameras(filteredCameras);
        }

        private IAggregatedTimelineViewModel? GetTimeline(Guid tabId)
        {
            lock (this.syncLock)
            {
                return this.GetState(tabId)?.AggregatedTimelineViewModel;
            }
        }

        /// <summary>
        /// Callers must hold syncLock, and every caller here does.
        /// </summary>
        private PlaybackTabState? GetState(Guid tabId, bool forceCreate = false)
        {
            PlaybackTabState? state;
            if (!this.states.TryGetValue(tabId, out state))
            {
                if (!forceCreate)
                {
                    return null;
                }

                state = new PlaybackTabState();
                this.states.Add(tabId, state);
            }

            return state;
        }

        /// <summary>
        /// Shared by both license event sources; only tabs whose timeline is in playback mode are
        /// refreshed, each through a separate UI-thread dispatch that runs after this lock is
        /// released.
        /// </summary>
        private void OnLicenseStatusChanged(object sender, object e)
        {
            lock (this.syncLock)
            {
                foreach (var state in this.states.Values)
                {
                    if (state.AggregatedTimelineViewModel?.IsPlaybackMode == true)
                    {
                        this.dispatcherService.BeginDispatchOnUIThread(() => { this.SetCameras(state); });
                    }
                }
            }
        }

        private void CameraOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only placeholder flips trigger a refresh; a renamed camera is not re-sorted until
            // the next refresh.
            if (e.PropertyName != nameof(CameraModel.IsPlaceholder))
            {
                return;
            }

            lock (this.syncLock)
            {
                // The lazy query is enumerated inside the lock; a sender that is not a CameraModel
                // matches no tab.
                var timelines = this.states.Values.Where(s =>
                    s.Cameras.Contains(sender as CameraModel));

                foreach (var state in timelines)
                {
                    this.dispatcherService.BeginDispatchOnUIThread(() =>
                    {
                        this.SetCameras(state);
                    });
                }
            }
        }

        /// <summary>
        /// Uses the same toggle as Start: one branch checks the device's ApiMode, the other its MAC
        /// address, each together with the server id.
        /// </summary>
        private bool IsDeviceLicensed(CameraModel c)
        {
            if (DevelopmentFeatures.ACSP)
            {
                return licenseInformationService.IsDeviceLicensed(c.Device.ApiMode, c.ServerId);
            }
            else
            {
                return licenseSubscriptionService.IsDeviceLicensed(c.Device.MacAddress, c.ServerId);
            }
        }
    }

    /// <summary>
    /// Mutable per-tab holder; the service changes it only while holding its syncLock.
    /// </summary>
    public class PlaybackTabState
    {
        public PlaybackTabState()
        {
            this.Cameras = new List<CameraModel>();
        }

        public IAggregatedTimelineViewModel AggregatedTimelineViewModel { get; set; }

        public IList<CameraModel> Cameras { get; set; }

        /// <summary>
        /// True from the moment a refresh is scheduled until the UI callback starts.
        /// </summary>
        public bool IsCamerasUpdating { get; set; }
    }
}
