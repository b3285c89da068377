/*
 * Links one multi-camera timeline, a playback control panel, an aggregated stream controller and a
 * playback service keyed by tab id. Handlers and a 50 ms sync timer are attached only while the
 * view is loaded and playback mode is on. While streams run, the timer copies stream position into
 * the timeline. During scrubbing or jumps the flow reverses: timeline changes feed the scrubbing
 * service and streams pause. On release, positions are pushed to streams and scrubbing frames are
 * hidden once the buffering cameras report done, or after 1.5 s. A lock-guarded counter and a
 * cancellation source are shared between UI handlers, buffering events and thread-pool tasks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.Extensions.System;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Export;
using Client.Recordings.Scrubbing;
using Timer = System.Timers.Timer;

namespace Client.Views.Navigation.Playback.Private
{
    internal class AggregatedTimeLineViewModel : ViewModelBase, IAggregatedTimelineViewModel
    {
        /// <summary>
        /// Guards the buffering counter, which is read and written from UI handlers, stream
        /// buffering events and thread-pool tasks.
        /// </summary>
        private readonly object camerasBufferingAfterPositionUpdateCountLock = new object();
        private readonly IScrubbingStateService scrubbingStateService;
        private readonly IDispatcherService dispatcherService;
        private readonly IPlaybackService playbackService;
        /// <summary>
        /// Set by GoToPosition; until then SetCameras resets the timeline to ten minutes before
        /// now.
        /// </summary>
        private bool isStartDateSet;
        /// <summary>
        /// A System.Timers timer, so SyncTick runs on a thread-pool thread. It is created in
        /// Register and disposed in Unregister.
        /// </summary>
        private Timer syncTimer;
        /// <summary>
        /// One-shot flag, so the nearest-recording search runs only the first time IsLoading turns
        /// false.
        /// </summary>
        private bool firstTimeSearchDone;
        /// <summary>
        /// Register does nothing unless this is true, so playback mode switched on before OnLoaded
        /// is applied when OnLoaded runs.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Set to the number of cameras with a current recording when positions are pushed. Each
        /// buffering-finished event lowers it, and reaching zero hides the scrubbing frames.
        /// </summary>
        private int camerasBufferingAfterPositionUpdateCount;
        /// <summary>
        /// Cancels the 1500 ms fallback hide. It is replaced at each scrub end and cancelled when a
        /// new scrub starts or the view unloads.
        /// </summary>
        private CancellationTokenSource cts;

        public AggregatedTimeLineViewModel(
            IScrubbingStateService scrubbingStateService,
            IPlaybackControlViewModel playbackControlViewModel,
            IAggregatedStreamController streamControllers,
            IDispatcherService dispatcherService,
            ITimelineViewModel timelineViewModel,
            IPlaybackService playbackService)
        {
            this.scrubbingStateService = scrubbingStateService;
            this.dispatcherService = dispatcherService;
            this.playbackService = playbackService;

            this.TimelineViewModel = timelineViewModel;
            // The same zoom factor is later passed to the scrubbing service in
            // UpdateScrubbingPosition.
            this.TimelineViewModel.ZoomFactor = 800;
            this.TimelineViewModel.IsShowingCameraNames = true;
            this.StreamControllers = streamControllers;

            this.PlaybackControlViewModel = playbackControlViewModel;
            // The panel gets the same timeline and stream controller instances, so both view
            // models act on one shared state.
            this.PlaybackControlViewModel.TimelineViewModel = this.TimelineViewModel;
            this.PlaybackControlViewModel.StreamControllers = this.StreamControllers;
        }

        public ICommand CloseCommand
        {
            get => this.PlaybackControlViewModel.CloseCommand;
            set => this.PlaybackControlViewModel.CloseCommand = value;
        }

        /// <summary>
        /// Register returns early unless the view is loaded, while turning the mode off always
        /// unsubscribes and disposes the timer.
        /// </summary>
        public bool IsPlaybackMode
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (value)
                {
                    Register();
                }
                else
                {
                    Unregister();
                }

                this.TimelineViewModel.IsPlaybackMode = value;
            }
        }

        public IPlaybackControlViewModel PlaybackControlViewModel { get; }

        public IExportTimelineModule ExportTimelineModule => this.PlaybackControlViewModel.ExportTimelineModule;

        public ITimelineViewModel TimelineViewModel { get; }

        public Guid TabId
        {
            get => this.scrubbingStateService.TabId;
            set => this.scrubbingStateService.TabId = value;
        }

        public Guid TabGroupId
        {
            get => Get<Guid>();
            set
            {
                Set(value);
                this.TimelineViewModel.TabGroupId = value;
            }
        }

        public double PlaybackRate => this.PlaybackControlViewModel.PlaybackRate;

        public bool IsPaused => this.StreamControllers.IsPaused;

        public bool IsBuffering => this.StreamControllers.IsBuffering;

        public IDictionary<CameraModel, IReadOnlyList<RecordingModel>> CurrentRecordings =>
            this.TimelineViewModel.CurrentRecordings;

        public IDictionary<CameraModel, IReadOnlyList<EventModel>> CurrentEvents => this.TimelineViewModel.CurrentEvents;

        public IAggregatedStreamController StreamControllers { get; }

        public bool IsActive
        {
            get => this.PlaybackControlViewModel.IsActive;
            set => this.PlaybackControlViewModel.IsActive = value;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            this.isLoaded = true;

            this.TimelineViewModel.NavigateToCameraRequest += OnNavigateToCameraRequest;
            this.playbackService.RegisterPlayback(this);

            // Register runs after RegisterPlayback. It pauses the streams and starts the sync
            // timer when playback mode is already on.
            this.Register();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.isLoaded = false;

            // Stops a pending fallback hide so it cannot run after the view is gone.
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = null;

            this.TimelineViewModel.NavigateToCameraRequest -= OnNavigateToCameraRequest;
            this.playbackService.UnregisterPlayback(this.TabId);
            this.Unregister();
        }

        /// <summary>
        /// A null position is ignored. Any real position marks the start date as set, so later
        /// SetCameras calls keep the user's position.
        /// </summary>
        public void GoToPosition(DateTime? position)
        {
            if (!position.HasValue)
            {
                return;
            }

            this.isStartDateSet = true;
            this.PlaybackControlViewModel.GoToPosition(position.Value, true);
        }

        /// <summary>
        /// Both branches assign a value equal to speed. The lookup only swaps in the list element
        /// that compares equal with ==.
        /// </summary>
        public void SetPlaybackRate(double speed)
        {
            if (!this.PlaybackControlViewModel.PlaybackRates.Contains(speed))
            {
                this.PlaybackControlViewModel.PlaybackRate = speed;
                return;
            }

            this.PlaybackControlViewModel.PlaybackRate = this.PlaybackControlViewModel.PlaybackRates
                .FirstOrDefault(r => r == speed);
        }

        public event EventHandler<EventArgs<IStreamController>> StreamRegistered;

        /// <summary>
        /// During a jump or scrub, the timeline holds the user-driven target and the streams lag
        /// behind it. At other times the stream position is used, falling back to the timeline when
        /// the streams report none.
        /// </summary>
        public DateTime GetCurrentPosition()
        {
            if (this.TimelineViewModel.IsJumping || this.TimelineViewModel.IsScrubbing ||
                this.PlaybackControlViewModel.IsJumping || this.scrubbingStateService.IsScrubbing)
            {
                return this.TimelineViewModel.Position;
            }

            return this.StreamControllers.UtcPosition ?? this.TimelineViewModel.Position;
        }

        public void RegisterStreamStarting(Guid id)
        {
            this.StreamControllers.RegisterStreamStarting(id);
        }

        public void UnregisterStreamStarting(Guid id)
        {
            this.StreamControllers.UnregisterStreamStarting(id);
        }

        public void RegisterStream(Guid id, IStreamController controller, RecordingModel recordingModel, CameraModel camera)
        {
            this.StreamControllers.RegisterStream(id, controller, recordingModel, camera);
            // Raised after the controller is added, so listeners see it already registered.
            this.StreamRegistered?.Invoke(this, new EventArgs<IStreamController>(controller));
        }

        public void UnregisterStream(Guid id)
        {
            this.StreamControllers.UnregisterStream(id);
        }

        public void SelectCamera(CameraModel camera)
        {
            this.TimelineViewModel.SelectCamera(camera);
        }

        public void UnselectCamera(CameraModel camera)
        {
            this.TimelineViewModel.UnselectCamera(camera);
        }

        public event EventHandler<EventArgs<CameraModel>> NavigateToCameraRequest;

        /// <summary>
        /// Returns early when both lists are null or hold equal elements in the same order. For
        /// example, [A,B] against [B,A] still reassigns.
        /// </summary>
        public void SetCameras(IReadOnlyList<CameraModel> cameras)
        {
            if ((cameras == null && this.TimelineViewModel.Cameras == null) ||
                (this.TimelineViewModel.Cameras != null && cameras != null &&
                 this.TimelineViewModel.Cameras.SequenceEqual(cameras)))
            {
                return;
            }

            this.TimelineViewModel.Cameras = cameras;

            if (!this.isStartDateSet)
            {
                // With no start date yet, if now is T, the end date becomes T and the position
                // becomes T minus 10 minutes.
                this.TimelineViewModel.EndDate = DateTime.UtcNow;
                this.GoToPosition(this.TimelineViewModel.EndDate.AddMinutes(-10));
            }
            else if (cameras?.Any() == true)
            {
                ////Workaround to force recalculate RelativePosition after new timeline page has been loaded.
                this.dispatcherService.BeginDispatchOnUIThread(() =>
                {
                    // The position is captured before the re-measure. The nested ContextIdle
                    // dispatch runs after the Loaded-priority work and moves back by 1 ms, so the
                    // value assigned differs from the current one.
                    var pos = this.TimelineViewModel.Position;
                    (this.View?.Element as AggregatedTimelineView)?.InvalidateMeasure();
                    this.dispatcherService.BeginDispatchOnUIThread(() => { this.GoToPosition(pos.AddMilliseconds(-1)); }, DispatcherPriority.ContextIdle);
                }, DispatcherPriority.Loaded);

                // Runs at once, before either dispatched callback.
                this.TimelineViewModel.RefreshTimelinePages(false);
            }
        }

        private void Register()
        {
            // Both conditions are needed; callers are IsPlaybackMode and OnLoaded, and either may
            // come first.
            if (!this.isLoaded || !this.IsPlaybackMode)
            {
                return;
            }

            // Clears earlier subscriptions first, so repeated calls never attach a handler twice.
            // This also clears scrubbing state and disposes any old timer.
            this.Unregister();
            this.TimelineViewModel.CurrentRecordingsChanged += OnCurrentRecordingChanged;
            this.TimelineViewModel.PropertyChanged += OnTimelinePropertyChanged;
            this.PlaybackControlViewModel.PropertyChanged += OnPlaybackControlPropertyChanged;
            this.StreamControllers.MediaEnded += OnMediaEnded;
            this.StreamControllers.PlayStarted += OnPlayStarted;
            this.StreamControllers.BufferingChanged += OnBufferingChanged;
            this.TimelineViewModel.SelectedCameras.CollectionChanged += SelectedCamerasOnCollectionChanged;
            this.scrubbingStateService.ShowScrubbingFramesChanged += OnShowScrubbingFramesChanged;

            this.StreamControllers.Pause(true);

            this.syncTimer?.Dispose();
            // Created disabled. Start enables it, and AutoReset makes it fire every 50 ms until
            // disposed.
            this.syncTimer = new Timer(50) { Enabled = false, AutoReset = true };
            this.syncTimer.Elapsed += this.SyncTick;
            this.syncTimer.Stop();
            this.syncTimer.Start();
        }

        private void Unregister()
        {
            // Removing a handler that was never added is a no-op, so Unregister is safe to call
            // before any Register.
            this.scrubbingStateService.Clear();
            this.TimelineViewModel.CurrentRecordingsChanged -= OnCurrentRecordingChanged;
            this.TimelineViewModel.PropertyChanged -= OnTimelinePropertyChanged;
            this.PlaybackControlViewModel.PropertyChanged -= OnPlaybackControlPropertyChanged;
            this.StreamControllers.MediaEnded -= OnMediaEnded;
            this.StreamControllers.PlayStarted -= OnPlayStarted;
            this.StreamControllers.BufferingChanged -= OnBufferingChanged;
            this.TimelineViewModel.SelectedCameras.CollectionChanged -= SelectedCamerasOnCollectionChanged;
            this.scrubbingStateService.ShowScrubbingFramesChanged -= OnShowScrubbingFramesChanged;

            if (this.syncTimer == null)
            {
                return;
            }

            // Detached before disposal, so later raises of Elapsed no longer call SyncTick.
            this.syncTimer.Elapsed -= this.SyncTick;
            this.syncTimer?.Dispose();
            this.syncTimer = null;
        }

        private void HideScrubbingFrame()
        {
            // Frames stay visible while the user is still dragging.
            if (this.TimelineViewModel.IsScrubbing)
            {
                return;
            }

            this.scrubbingStateService.StopShowingScrubbingFrames();
        }

        private void OnBufferingChanged(object sender, EventArgs<bool> e)
        {
            // Ignores buffering starts (true) and events when no position push is pending.
            if (e.Data || this.camerasBufferingAfterPositionUpdateCount < 1)
            {
                return;
            }

            lock (this.camerasBufferingAfterPositionUpdateCountLock)
            {
                // Example: after a push that counted 3 cameras, the third buffering-finished event
                // brings the count to 0 and schedules the hide.
                if (--this.camerasBufferingAfterPositionUpdateCount == 0)
                {
#pragma warning disable 4014
                    // Fire-and-forget; HideScrubbingFrame then runs on a thread-pool thread about
                    // 50 ms later.
                    Task.Run(async () =>
                    {
                        ////Need some delay to wait for position UI refresh because it comes from different thread.
                        await Task.Delay(50);
                        this.HideScrubbingFrame();
                    }).FailOnFaulted();
#pragma warning restore 4014
                }
            }
        }

        private void OnPlayStarted(object sender, EventArgs e)
        {
            this.playbackService.RequestPlayStarted(this.TabId);
        }

        private void HandleJumpToNext(bool isTriggeredFromPositionChange)
        {
            // Acts only when playback itself moved the position off all events and recordings, and
            // not during any jump.
            if (this.PlaybackControlViewModel.IsJumping || !isTriggeredFromPositionChange ||
                this.TimelineViewModel.HasCurrentEventsAndRecordings || this.TimelineViewModel.IsJumping)
            {
                return;
            }

            // Jumps to the next recording start. When there is none, it pauses and goes back to
            // the end of the previous recording, so playback stops at the last one.
            if (!this.TimelineViewModel.GoToStartOfNextRecording())
            {
                this.StreamControllers.Pause(true);
                this.TimelineViewModel.GoToEndOfPreviousRecording();
            }
        }

        private void OnCurrentRecordingChanged(object sender, TimelineEventArgs e)
        {
            // Changes caused by scrubbing are not forwarded; the scrub-end path pushes them with
            // UpdateStreamPositions.
            if (this.TimelineViewModel.IsScrubbing || this.scrubbingStateService.IsScrubbing)
            {
                return;
            }

            // The false flag marks a playback-driven change; UpdateStreamPositions sends true.
            this.playbackService.RequestRecordingChanged(e, false, this.TabId);

            this.HandleJumpToNext(e.IsTriggeredFromPositionChange);
        }

        private void OnPlaybackControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(this.PlaybackRate))
            {
                return;
            }

            // Running streams are paused around the rate change and restarted after it, while
            // paused streams stay paused.
            if (!this.StreamControllers.IsPaused)
            {
                this.StreamControllers.Pause(false);
            }

            this.playbackService.RequestSpeedRateChange(this.PlaybackControlViewModel.PlaybackRate, this.TabId);

            if (!this.StreamControllers.IsPaused)
            {
                this.StreamControllers.Play(false, false);
            }
        }

        private void SelectedCamerasOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Sends the whole current selection on any change, not the delta.
            this.playbackService.RequestCameraSelection(this.TimelineViewModel.SelectedCameras, this.TabId);
        }

        private void OnTimelinePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ITimelineViewModel.IsScrubbing):
                case nameof(ITimelineViewModel.IsScrubbingMarker):
                    // Scrub start: cancels any pending hide and starts frames with a copy of the
                    // camera list, or null when there are no cameras.
                    if (this.TimelineViewModel.IsScrubbing || this.TimelineViewModel.IsScrubbingMarker)
                    {
                        this.cts?.Cancel();
                        this.cts?.Dispose();
                        this.cts = null;
                        this.scrubbingStateService.StartShowingScrubbingFrames(this.TimelineViewModel.Cameras
                            ?.ToList());
                    }
                    else
                    {
                        // Scrub end: pushes positions, which also sets the buffering counter. When
                        // no camera has a recording, nothing will report buffering, so frames are
                        // hidden now.
                        this.UpdateStreamPositions();

                        lock (this.camerasBufferingAfterPositionUpdateCountLock)
                        {
                            if (this.camerasBufferingAfterPositionUpdateCount == 0)
                            {
                                this.HideScrubbingFrame();
                                return;
                            }
                        }

                        // The fallback resets the counter and hides frames after 1500 ms, even if
                        // some cameras never report buffering finished.
                        this.cts?.Cancel();
                        this.cts?.Dispose();
                        this.cts = new CancellationTokenSource();

#pragma warning disable 4014
                        Task.Run(async () =>
                        {
                            // Reads the field when the task runs. A null or cancelled source skips
                            // the hide, and cancelling during the delay ends the task before the
                            // counter reset.
                            if (this.cts?.IsCancellationRequested ?? true)
                            {
                                return;
                            }

                            await Task.Delay(1500, this.cts.Token);

                            lock (this.camerasBufferingAfterPositionUpdateCountLock)
                            {
                                this.camerasBufferingAfterPositionUpdateCount = 0;
                            }

                            this.HideScrubbingFrame();
                        }).FailOnFaulted();
#pragma warning restore 4014
                    }

                    break;
                case nameof(ITimelineViewModel.FirstMarkerPosition):
                    // While a marker is dragged, each move of that marker drives the scrubbing
                    // frames to its position.
                    if (!this.TimelineViewModel.IsScrubbingMarker || !this.TimelineViewModel.FirstMarkerPosition.HasValue)
                    {
                        return;
                    }

                    this.UpdateScrubbingPosition(this.TimelineViewModel.FirstMarkerPosition.Value);
                    break;
                case nameof(ITimelineViewModel.SecondMarkerPosition):
                    if (!this.TimelineViewModel.IsScrubbingMarker || !this.TimelineViewModel.SecondMarkerPosition.HasValue)
                    {
                        return;
                    }

                    this.UpdateScrubbingPosition(this.TimelineViewModel.SecondMarkerPosition.Value);
                    break;
                case nameof(ITimelineViewModel.Position):
                    // Only scrub drags are followed. Jump-driven position changes are handled when
                    // IsJumping turns false.
                    if (!this.TimelineViewModel.IsScrubbing || this.TimelineViewModel.IsJumping)
                    {
                        return;
                    }

                    this.UpdateScrubbingPosition(this.TimelineViewModel.Position);
                    break;
                case nameof(ITimelineViewModel.IsLoading):
                    if (this.TimelineViewModel.IsLoading || this.firstTimeSearchDone)
                    {
                        return;
                    }

                    // Set before the scrubbing checks, so a scrub during the first load skips the
                    // search for good.
                    this.firstTimeSearchDone = true;

                    if (this.TimelineViewModel.IsScrubbing || this.scrubbingStateService.IsScrubbing)
                    {
                        return;
                    }

                    if (this.TimelineViewModel.IsScrubbing || this.scrubbingStateService.IsScrubbing)
                    {
                        return;
                    }

                    // Null lists are filtered out before flattening. A null CurrentRecordings
                    // makes the test false, so the search goes on.
                    if (this.TimelineViewModel.CurrentRecordings?.Values
                        .Where(x => x != null).Flatten().Any() == true)
                    {
                        return;
                    }

                    Log.Debug("First time search for closest recording");

                    // Prefers the next recording start and falls back to the previous recording's
                    // start.
                    if (this.TimelineViewModel.GoToStartOfNextRecording())
                    {
                        return;
                    }

                    this.TimelineViewModel.GoToStartOfPreviousRecording();
                    break;
                case nameof(ITimelineViewModel.IsJumping):
                    // A jump start pauses the streams like showing scrubbing frames does. A jump
                    // end pushes positions, then resumes only streams that were not paused.
                    if (this.TimelineViewModel.IsJumping)
                    {
                        this.OnShowScrubbingFramesChanged(this, new EventArgs<bool>(true));
                        return;
                    }

                    this.UpdateStreamPositions();
                    this.OnShowScrubbingFramesChanged(this, new EventArgs<bool>(false));
                    break;
            }
        }

        private void UpdateStreamPositions()
        {
            lock (this.camerasBufferingAfterPositionUpdateCountLock)
            {
                // Requires every camera to have an entry in CurrentRecordings and CurrentEvents.
                // Example: with 4 cameras of which 2 have recordings, the count is 2.
                this.camerasBufferingAfterPositionUpdateCount =
                    this.TimelineViewModel.Cameras.Count(c => this.TimelineViewModel.CurrentRecordings[c].Any());
            }

            this.StreamControllers.UtcPosition = this.TimelineViewModel.Position;
            foreach (var camera in this.TimelineViewModel.Cameras)
            {
                // One request per camera, flagged true as a position push rather than playback.
                this.playbackService.RequestRecordingChanged(new TimelineEventArgs(camera,
                    this.TimelineViewModel.CurrentRecordings[camera], this.TimelineViewModel.CurrentEvents[camera],
                    this.TimelineViewModel.Position), true, this.TabId);
            }
        }

        private void UpdateScrubbingPosition(DateTime pos)
        {
            // Cameras with no recording at pos, and cameras with a hidden recording there, are
            // collected separately for the scrubbing service.
            var camerasWithoutEvent = this.TimelineViewModel.Cameras.Where(c =>
                !TimelineViewModel.HasRecordingOnPosition(c, pos)).ToList();
            var camerasWithHiddenRecording = this.TimelineViewModel.Cameras.Where(c => TimelineViewModel.HasHiddenRecordingOnPosition(c, pos)).ToList();
            this.scrubbingStateService.UpdatePosition(pos,
                this.TimelineViewModel.EndDate, this.TimelineViewModel.ZoomFactor, camerasWithoutEvent, camerasWithHiddenRecording);
        }

        private void ResumePlayState()
        {
            // Replays only when the controller is not in a paused state, so a user pause survives
            // scrubbing and jumps.
            if (!this.StreamControllers.IsPaused)
            {
                this.StreamControllers.Play(false, false);
            }
        }

        private void OnShowScrubbingFramesChanged(object sender, EventArgs<bool> e)
        {
            if (e.Data)
            {
                this.StreamControllers.Pause(false);
            }
            else
            {
                this.ResumePlayState();
            }
        }

        private void SyncTick(object sender, ElapsedEventArgs e)
        {
            // Runs on the timer thread. It skips while the user drives the position or the filter
            // graph is not running.
            if (this.TimelineViewModel.IsScrubbing || this.TimelineViewModel.IsJumping || this.scrubbingStateService.IsScrubbing ||
                this.StreamControllers.GraphState != FilterGraphState.Running)
            {
                return;
            }

            var newPosition = this.StreamControllers.UtcPosition;
            if (!newPosition.HasValue)
            {
                return;
            }

            this.TimelineViewModel.Position = newPosition.Value;
        }

        private void OnMediaEnded(object sender, AggregatedMediaEndedEventArgs e)
        {
            if (this.TimelineViewModel.IsScrubbing || this.scrubbingStateService.IsScrubbing)
            {
                return;
            }

            var controllerPos = this.StreamControllers.UtcPosition;

            // Only moves the timeline forward to the stream position, never back.
            if (controllerPos.HasValue && this.TimelineViewModel.Position < controllerPos)
            {
                ////This might happened if position has been changed to slightly ahead the actual time
                this.TimelineViewModel.Position = controllerPos.Value;
            }

            var numCamerasWithEvents = this.CurrentEvents.Values.Flatten().Select(r => r.Camera).Distinct().Count();
            // With events on more than one camera, the position is left alone.
            if (numCamerasWithEvents > 1)
            {
                return;
            }

            // Example: position 5 s into the page and EndInPage at 7 s, so the position snaps to 7
            // s.
            if (e.Recording?.End != null && this.TimelineViewModel.Position < e.Recording.EndInPage)
            {
                Log.Debug($"Media ended at {this.TimelineViewModel.Position.ToDetailedString()} ",
                    $"which is before recording end: {e.Recording.EndInPage.ToDetailedString()}. ",
                    "Position changed to recording end time.");
                this.TimelineViewModel.Position = e.Recording.EndInPage;
            }
        }

        private void OnNavigateToCameraRequest(object sender, EventArgs e)
        {
            // Only camera-typed arguments are forwarded; any others are dropped.
            if (e is EventArgs<CameraModel> eventArgs)
            {
                this.NavigateToCameraRequest?.Invoke(sender, eventArgs);
            }
        }
    }
}
