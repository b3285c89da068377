/*
 * Coordinates a multi-camera playback timeline with an aggregated stream controller. It wires a
 * timeline, a playback control panel and the stream controllers together, and forwards position,
 * speed, camera-selection and recording changes to a playback service keyed by the tab id. Event
 * subscriptions and a 50 ms sync timer exist only while the view is loaded and playback mode is
 * on; Register and Unregister bracket them. While the streams play, the timer copies their UTC
 * position into the timeline; while the user scrubs or jumps, the streams pause and scrubbing
 * frames are shown instead, until the cameras finish buffering at the new position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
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

namespace Client.Views.Tab.Playback.Private
{
    /// <summary>
    /// Shared state lives in the injected timeline, playback control and stream controller objects;
    /// this class mostly reacts to their events and keeps them in step.
    /// </summary>
    internal class AggregatedTimeLineViewModel : ViewModelBase, IAggregatedTimelineViewModel
    {
        private readonly IScrubbingStateService scrubbingStateService;
        private readonly IDispatcherService dispatcherService;
        private readonly IPlaybackService playbackService;
        /// <summary>
        /// Guards camerasBufferingAfterPositionUpdateCount, which is written from property-change
        /// handlers, from buffering events and from background tasks.
        /// </summary>
        private readonly object camerasBufferingAfterPositionUpdateCountLock = new();
        /// <summary>
        /// Set by GoToPosition once a position was given. SetCameras then keeps the current
        /// position instead of jumping to ten minutes before now, and the first-load search does
        /// not look for the next recording.
        /// </summary>
        private bool isStartDateSet;
        /// <summary>
        /// Created in Register and disposed in Unregister, so it is null whenever the handlers are
        /// detached.
        /// </summary>
        private Timer syncTimer;
        /// <summary>
        /// Makes the closest-recording search after the first finished load run only once per
        /// instance.
        /// </summary>
        private bool firstTimeSearchDone;
        private bool isLoaded;
        /// <summary>
        /// Number of cameras still expected to report that buffering finished after
        /// UpdateStreamPositions moved the streams; the scrubbing frames are hidden when it drops
        /// to zero.
        /// </summary>
        private int camerasBufferingAfterPositionUpdateCount;
        /// <summary>
        /// Pending play request; it is reset to false as soon as play is triggered, so it takes
        /// effect once.
        /// </summary>
        private bool autoPlay;
        /// <summary>
        /// Cancels the pending 1.5 second fallback that hides the scrubbing frames; replaced at
        /// each scrub end and cancelled when scrubbing starts again or the view unloads.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Gives the playback control the same timeline and stream controller instances, so both
        /// view models act on one shared state.
        /// </summary>
        public AggregatedTimeLineViewModel(IScrubbingStateService scrubbingStateService, IPlaybackControlViewModel playbackControlViewModel, IAggregatedStreamController streamControllers, IDispatcherService dispatcherService, ITimelineViewModel timelineViewModel, IPlaybackService playbackService)
        {
            this.scrubbingStateService = scrubbingStateService;
            this.dispatcherService = dispatcherService;
            this.playbackService = playbackService;

            TimelineViewModel = timelineViewModel;
            TimelineViewModel.ZoomFactor = 800;
            TimelineViewModel.IsShowingCameraNames = true;

            StreamControllers = streamControllers;
            PlaybackControlViewModel = playbackControlViewModel;
            PlaybackControlViewModel.TimelineViewModel = TimelineViewModel;
            PlaybackControlViewModel.StreamControllers = StreamControllers;
        }

        public event EventHandler<EventArgs<IStreamController>> StreamRegistered;

        public event EventHandler<EventArgs<CameraModel>> NavigateToCameraRequest;

        public ICommand CloseCommand
        {
            get => PlaybackControlViewModel.CloseCommand;
            set => PlaybackControlViewModel.CloseCommand = value;
        }

        /// <summary>
        /// The value is stored before Register runs because Register reads IsPlaybackMode.
        /// Switching it on still attaches nothing until the view is loaded; switching it off
        /// detaches every handler and stops the timer.
        /// </summary>
        public bool IsPlaybackMode
        {
            get => Get<bool>();
            set
            {
                Set(value);

                if (value == true)
                {
                    Register();
                }
                else
                {
                    Unregister();
                }

                TimelineViewModel.IsPlaybackMode = value;
            }
        }

        /// <summary>
        /// When the view is loaded, true plays at once and is consumed; false pauses only a stream
        /// that is currently playing. Before loading, true is only kept, and OnLoaded plays it.
        /// </summary>
        public bool AutoPlay
        {
            get => autoPlay;
            set
            {
                autoPlay = value;

                if (isLoaded)
                {
                    if (autoPlay)
                    {
                        Log.Debug("Aggregated timeline already loaded, playing...");
                        StreamControllers?.Play(true);
                        autoPlay = false;
                    }
                    else if (StreamControllers?.IsPaused == false)
                    {
                        Log.Debug("Aggregated timeline already loaded, pausing...");
                        StreamControllers?.Pause(true);
                    }
                }
                else
                {
                    if (autoPlay)
                    {
                        Log.Debug("Aggregated timeline set to auto-play upon load.");
                    }
                }
            }
        }

        public IPlaybackControlViewModel PlaybackControlViewModel { get; }
        public IExportTimelineModule ExportTimelineModule => PlaybackControlViewModel.ExportTimelineModule;
        public ITimelineViewModel TimelineViewModel { get; }

        /// <summary>
        /// The id is held by the scrubbing state service, so the tab id sent with every playback
        /// service request is the same one that service uses.
        /// </summary>
        public Guid TabId
        {
            get => scrubbingStateService.TabId;
            set => scrubbingStateService.TabId = value;
        }

        public Guid TabGroupId
        {
            get => Get<Guid>();
            set
            {
                Set(value);
                TimelineViewModel.TabGroupId = value;
            }
        }

        public double PlaybackRate => PlaybackControlViewModel.PlaybackRate;

        public bool IsPaused => StreamControllers.IsPaused;

        public bool IsBuffering => StreamControllers.IsBuffering;

        public IDictionary<CameraModel, IReadOnlyList<RecordingModel>> CurrentRecordings => TimelineViewModel.CurrentRecordings;

        public IDictionary<CameraModel, IReadOnlyList<EventModel>> CurrentEvents => TimelineViewModel.CurrentEvents;
        public IAggregatedStreamController StreamControllers { get; }

        public bool IsActive
        {
            get => PlaybackControlViewModel.IsActive;
            set => PlaybackControlViewModel.IsActive = value;
        }

        /// <summary>
        /// isLoaded must be true before Register is called, because Register returns early while
        /// unloaded.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            isLoaded           = true;

            TimelineViewModel.NavigateToCameraRequest += OnNavigateToCameraRequest;
            playbackService.RegisterPlayback(this);
            Register();

            if (AutoPlay)
            {
                Log.Debug("Aggregated timeline loaded, triggering auto-play...");
                StreamControllers?.Play(true);
                autoPlay = false;
            }
        }

        /// <summary>
        /// Cancels the pending frame-hiding task before detaching, so it cannot act on a view that
        /// is gone.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            isLoaded = false;

            cts?.Cancel();
            cts?.Dispose();
            cts = null;
            TimelineViewModel.NavigateToCameraRequest -= OnNavigateToCameraRequest;
            playbackService.UnregisterPlayback(TabId);
            Unregister();
        }

        /// <summary>
        /// A null position is ignored and does not count as a chosen start date.
        /// </summary>
        public void GoToPosition(DateTime? position)
        {
            if (position.HasValue == false)
            {
                return;
            }

            isStartDateSet = true;
            PlaybackControlViewModel.GoToPosition(position.Value);
        }

        /// <summary>
        /// Both branches assign the requested speed. When the speed is one of the listed rates, the
        /// listed entry equal to it is used: 2 with 2 in the list gives 2, and 3 with no 3 in the
        /// list is assigned directly as 3.
        /// </summary>
        public void SetPlaybackRate(double speed)
        {
            if (PlaybackControlViewModel.PlaybackRates.Contains(speed) == false)
            {
                PlaybackControlViewModel.PlaybackRate = speed;
                return;
            }

            var rate = PlaybackControlViewModel.PlaybackRates.FirstOrDefault(r => r == speed);
            PlaybackControlViewModel.PlaybackRate = rate;
        }

        /// <summary>
        /// During a jump or scrub the timeline holds the target the user chose while the streams
        /// still report the old place. Otherwise the stream position wins, falling back to the
        /// timeline when the streams have none.
        /// </summary>
        public DateTime GetCurrentPosition()
        {
            if (TimelineViewModel.IsJumping || TimelineViewModel.IsScrubbing || PlaybackControlViewModel.IsJumping || scrubbingStateService.IsScrubbing)
            {
                return TimelineViewModel.Position;
            }

            return StreamControllers.UtcPosition ?? TimelineViewModel.Position;
        }

        public void RegisterStreamStarting(Guid id)
        {
            StreamControllers.RegisterStreamStarting(id);
        }

        public void UnregisterStreamStarting(Guid id)
        {
            StreamControllers.UnregisterStreamStarting(id);
        }

        public void RegisterStream(Guid id, IStreamController controller, RecordingModel recordingModel, CameraModel camera)
        {
            StreamControllers.RegisterStream(id, controller, recordingModel, camera);
            // Raised after registration, so handlers already find the controller inside the
            // aggregate.
            StreamRegistered?.Invoke(this, new EventArgs<IStreamController>(controller));
        }

        public void UnregisterStream(Guid id)
        {
            StreamControllers.UnregisterStream(id);
        }

        public void SelectCamera(CameraModel camera)
        {
            TimelineViewModel.SelectCamera(camera);
        }

        public void UnselectCamera(CameraModel camera)
        {
            TimelineViewModel.UnselectCamera(camera);
        }

        /// <summary>
        /// Returns without change when both lists are null or hold the same cameras in the same
        /// order, because SequenceEqual compares order too.
        /// </summary>
        public void SetCameras(IReadOnlyList<CameraModel> cameras)
        {
            if (cameras == null && TimelineViewModel.Cameras == null ||
                (TimelineViewModel.Cameras != null && cameras != null && TimelineViewModel.Cameras.SequenceEqual(cameras)))
            {
                return;
            }

            TimelineViewModel.Cameras = cameras;

            // The first camera set without a chosen start ends the timeline now and starts ten
            // minutes earlier; at 12:00 the position becomes 11:50. GoToPosition sets
            // isStartDateSet, so later calls take the other branch.
            if (!isStartDateSet)
            {
                TimelineViewModel.EndDate = DateTime.UtcNow;
                GoToPosition(TimelineViewModel.EndDate.AddMinutes(-10));
            }
            else
            {
                if (cameras?.Any() == true)
                {
                    // At Loaded priority the current position is captured and the view is measured
                    // again for the new camera rows. A second dispatch at ContextIdle then goes to
                    // 1 ms before the captured position, so the sent position differs from the one
                    // already held.
                    dispatcherService.BeginDispatchOnUIThread(() =>
                    {
                        var position = TimelineViewModel.Position;
                        (View?.Element as AggregatedTimelineView)?.InvalidateMeasure();
                        dispatcherService.BeginDispatchOnUIThread(() => { GoToPosition(position.AddMilliseconds(-1)); }, DispatcherPriority.ContextIdle);
                    }, DispatcherPriority.Loaded);
                    // Runs at once, before either dispatched callback.
                    TimelineViewModel.RefreshTimelinePages(force: false);
                }
            }
        }

        /// <summary>
        /// Does nothing until the view is loaded and playback mode is on. It calls Unregister
        /// first, so handlers are never attached twice and the scrubbing state starts cleared.
        /// </summary>
        private void Register()
        {
            if (isLoaded == false || IsPlaybackMode == false)
            {
                return;
            }

            Unregister();
            TimelineViewModel.CurrentRecordingsChanged += OnCurrentRecordingChanged;
            TimelineViewModel.PropertyChanged += OnTimelinePropertyChanged;
            PlaybackControlViewModel.PropertyChanged += OnPlaybackControlPropertyChanged;
            StreamControllers.MediaEnded += OnMediaEnded;
            StreamControllers.PlayStarted += OnPlayStarted;
            StreamControllers.BufferingChanged += OnBufferingChanged;
            TimelineViewModel.SelectedCameras.CollectionChanged += SelectedCamerasOnCollectionChanged;
            scrubbingStateService.ShowScrubbingFramesChanged += OnShowScrubbingFramesChanged;
            StreamControllers.Pause(true);
            this.syncTimer?.Dispose();
            // Ticks every 50 ms. With no synchronizing object, System.Timers.Timer raises Elapsed
            // on a thread-pool thread, so SyncTick runs off the UI thread.
            syncTimer = new Timer(50)
            {
                Enabled = false,
                AutoReset = true
            };
            syncTimer.Elapsed += SyncTick;
            syncTimer.Stop();
            syncTimer.Start();
        }


        /// <summary>
        /// Removing a handler that was never added has no effect, so this can run before any
        /// Register. It returns early when no timer exists.
        /// </summary>
        private void Unregister()
        {
            scrubbingStateService.Clear();
            TimelineViewModel.CurrentRecordingsChanged -= OnCurrentRecordingChanged;
            TimelineViewModel.PropertyChanged -= OnTimelinePropertyChanged;
            PlaybackControlViewModel.PropertyChanged -= OnPlaybackControlPropertyChanged;
            StreamControllers.MediaEnded -= OnMediaEnded;
            StreamControllers.PlayStarted -= OnPlayStarted;
            StreamControllers.BufferingChanged -= OnBufferingChanged;
            TimelineViewModel.SelectedCameras.CollectionChanged -= SelectedCamerasOnCollectionChanged;
            scrubbingStateService.ShowScrubbingFramesChanged -= OnShowScrubbingFramesChanged;

            if (syncTimer == null)
            {
                return;
            }

            syncTimer.Elapsed -= SyncTick;
            syncTimer?.Dispose();
            syncTimer = null;
        }


        /// <summary>
        /// Stops showing the scrubbing frames unless the timeline is still being scrubbed.
        /// </summary>
        private void HideScrubbingFrame()
        {
            if (TimelineViewModel.IsScrubbing)
            {
                return;
            }
            
            scrubbingStateService.StopShowingScrubbingFrames();
        }

        /// <summary>
        /// Only buffering-finished events (false) count, and only while a count is pending. With
        /// three cameras holding recordings the count starts at 3, and the third finished event
        /// starts a 50 ms wait and then hides the frames.
        /// </summary>
        private void OnBufferingChanged(object sender, EventArgs<bool> e)
        {
            if (e.Data == true)
            {
                return;
            }

            if (camerasBufferingAfterPositionUpdateCount < 1)
            {
                return;
            }

            lock (camerasBufferingAfterPositionUpdateCountLock)
            {
                if (--camerasBufferingAfterPositionUpdateCount == 0)
                {
                    Task.Run(async () =>
                    {
                        //add small delay to make sure the first frame is rendered
                        await Task.Delay(50);
                        HideScrubbingFrame();
                    }).CrashOnFaulted();
                }
            }
        }

        private void OnPlayStarted(object sender, System.EventArgs e)
        {
            playbackService.RequestPlayStarted(TabId);
        }

        /// <summary>
        /// Only acts on position changes during playback. It stops when any camera has a visible
        /// recording at the position or a jump is running; otherwise it goes to the next recording,
        /// or pauses at the end of the previous one when there is no next.
        /// </summary>
        private void HandleJumpToNext(bool isTriggeredFromPositionChange)
        {
            if (PlaybackControlViewModel.IsJumping)
            {
                return;
            }

            if (isTriggeredFromPositionChange)
            {
                bool anyVisibleEvent =
                    CurrentRecordings?.Values
                        ?.Where(x => x != null)
                        .Flatten()?.Any(r => r.IsHidden == false) == true;

                if (anyVisibleEvent || TimelineViewModel.IsJumping)
                {
                    return;
                }
            }
            else
            {
                //scrubbing or jump to next/prev, no need to handle automatic jump to next/prev from here
                return;
            }

            bool success = TimelineViewModel.GoToStartOfNextRecording();
            if (!success)
            {
                StreamControllers.Pause(true);
                TimelineViewModel.GoToEndOfPreviousRecording();
            }
        }

        /// <summary>
        /// Ignored while scrubbing; the false flag sent here marks a change from playback, unlike
        /// the true flag UpdateStreamPositions sends.
        /// </summary>
        private void OnCurrentRecordingChanged(object sender, TimelineEventArgs e)
        {
            if (TimelineViewModel.IsScrubbing || scrubbingStateService.IsScrubbing)
            {
                return;
            }

            playbackService.RequestRecordingChanged(e, false, TabId);
            HandleJumpToNext(e.IsTriggeredFromPositionChange);
        }

        /// <summary>
        /// Reacts only to PlaybackRate. As in ResumePlayState, IsPaused after Pause(false) is taken
        /// as the state from before the pause, and decides whether Play(false) follows the speed
        /// request.
        /// </summary>
        private void OnPlaybackControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(PlaybackControlViewModel.PlaybackRate))
            {
                return;
            }

            if (StreamControllers.IsPaused == false)
            {
                //pause allow for time change - forced to pause to register new PlaybackRate
                StreamControllers.Pause(false);
            }

            playbackService.RequestSpeedRateChange(PlaybackControlViewModel.PlaybackRate, TabId);

            if (StreamControllers.IsPaused == false)
            {
                StreamControllers.Play(false);
            }
        }

        /// <summary>
        /// Sends the whole selected list on any change, whatever the kind of change.
        /// </summary>
        private void SelectedCamerasOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            playbackService.RequestCameraSelection(TimelineViewModel.SelectedCameras, TabId);
        }

        private void OnTimelinePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(TimelineViewModel.IsLoading):
                    // Acts only the first time loading finishes; later loads return here because
                    // firstTimeSearchDone is set.
                    if (TimelineViewModel.IsLoading || firstTimeSearchDone)
                    {
                        return;
                    }

                    firstTimeSearchDone = true;

                    if (TimelineViewModel.IsScrubbing || scrubbingStateService.IsScrubbing)
                    {
                        return;
                    }
                    if (TimelineViewModel.IsScrubbing || scrubbingStateService.IsScrubbing)
                    {
                        return;
                    }

                    // When any camera already has a recording at the position, no search is
                    // needed.
                    bool anyCameraHasRecordings = TimelineViewModel.CurrentRecordings?.Values?.Where(x => x != null).Flatten()?.Any() == true;
                    if (anyCameraHasRecordings == true)
                    {
                        return;
                    }

                    Log.Debug("First time search for closest recording");
                    // prev goes back to latest recording if you want start from latest recording,
                    // next will retry increasing time span until its found earliest available recording,
                    // to handle StartDate corresponding to supplied camera retention
                    bool success = isStartDateSet || TimelineViewModel.GoToStartOfNextRecording();
                    // Reached only when no start date was chosen and no later recording was found;
                    // the search then goes back to the start of the previous one.
                    if (success == false)
                    {
                        TimelineViewModel.GoToStartOfPreviousRecording();
                    }

                    break;

                case nameof(TimelineViewModel.IsScrubbing):
                case nameof(TimelineViewModel.IsScrubbingMarker):
                    // Scrubbing start cancels any pending fallback and shows frames for every
                    // camera. Scrubbing end moves the streams to the new position and waits for
                    // buffering to finish.
                    if (TimelineViewModel.IsScrubbing || TimelineViewModel.IsScrubbingMarker)
                    {
                        cts?.Cancel();
                        cts?.Dispose();
                        cts = null;

                        scrubbingStateService.StartShowingScrubbingFrames(TimelineViewModel.Cameras?.ToList());
                    }
                    else
                    {
                        //use latest position to update the scrubbing frame
                        UpdateStreamPositions();

                        lock (camerasBufferingAfterPositionUpdateCountLock)
                        {
                            // When no camera has a recording at the new position, no buffering
                            // event will come, so the frames are hidden at once.
                            if (camerasBufferingAfterPositionUpdateCount == 0)
                            {
                                HideScrubbingFrame();
                                break;
                            }
                        }

                        //Workaround for TIS-20222
                        cts?.Cancel();
                        cts?.Dispose();
                        cts = new CancellationTokenSource();

                        // Fallback in case the buffering events never bring the count to zero:
                        // after 1.5 seconds it resets the count and hides the frames. It reads cts
                        // when it runs and returns if that was cancelled or cleared; a cancel
                        // during the delay ends it early.
                        Task.Run(async () =>
                        {
                            if (cts?.IsCancellationRequested == true)
                            {
                                return;
                            }

                            if (cts?.Token is not { } cancellationToken)
                            {
                                return;
                            }

                            await Task.Delay(1500, cancellationToken);

                            lock (camerasBufferingAfterPositionUpdateCountLock)
                            {
                                camerasBufferingAfterPositionUpdateCount = 0;
                            }

                            HideScrubbingFrame();
                        }).CrashOnFaulted();
                    }

                    break;

                case nameof(TimelineViewModel.IsJumping):
                    // Reuses OnShowScrubbingFramesChanged to pause when a jump starts and to
                    // resume after the streams are moved when it ends.
                    if (TimelineViewModel.IsJumping)
                    {
                        OnShowScrubbingFramesChanged(this, new EventArgs<bool>(true));
                    }
                    else
                    {
                        //Workaround for TIS-20222
                        UpdateStreamPositions();
                        OnShowScrubbingFramesChanged(this, new EventArgs<bool>(false));
                    }

                    break;

                case nameof(TimelineViewModel.FirstMarkerPosition):
                    // Marker moves drive the scrubbing preview only while a marker is being
                    // dragged.
                    if (TimelineViewModel.IsScrubbingMarker && TimelineViewModel.FirstMarkerPosition.HasValue)
                    {
                        UpdateScrubbingPosition(TimelineViewModel.FirstMarkerPosition.Value);
                    }

                    break;

                case nameof(TimelineViewModel.SecondMarkerPosition):
                    if (TimelineViewModel.IsScrubbingMarker && TimelineViewModel.SecondMarkerPosition.HasValue)
                    {
                        UpdateScrubbingPosition(TimelineViewModel.SecondMarkerPosition.Value);
                    }

                    break;

                case nameof(TimelineViewModel.Position):
                    // Only user scrubbing feeds the preview; position updates from SyncTick during
                    // playback and jumps are skipped here.
                    if (!TimelineViewModel.IsScrubbing || TimelineViewModel.IsJumping)
                    {
                        return;
                    }

                    UpdateScrubbingPosition(TimelineViewModel.Position);
                    break;

            }
        }

        /// <summary>
        /// The count is set before the streams move, so buffering events caused by the move
        /// decrement it. CurrentRecordings and CurrentEvents must hold an entry for every camera in
        /// Cameras.
        /// </summary>
        private void UpdateStreamPositions()
        {
            lock (camerasBufferingAfterPositionUpdateCountLock)
            {
                camerasBufferingAfterPositionUpdateCount = TimelineViewModel.Cameras.Count(c =>
                    TimelineViewModel.CurrentRecordings[c].Any());
            }

            StreamControllers.UtcPosition = TimelineViewModel.Position;

            foreach (var camera in TimelineViewModel.Cameras)
            {
                // The true flag marks these as position updates sent for every camera, not only
                // changed ones.
                playbackService.RequestRecordingChanged(new TimelineEventArgs(camera, TimelineViewModel.CurrentRecordings[camera], TimelineViewModel.CurrentEvents[camera], TimelineViewModel.Position, false), true, TabId);
            }
        }

        /// <summary>
        /// Cameras with no recording at the position are reported as in a gap, and cameras with a
        /// hidden recording there are listed separately, so the preview can treat both apart.
        /// </summary>
        private void UpdateScrubbingPosition(DateTime position)
        {
            var camerasInRecordingGap = TimelineViewModel.Cameras.Where(camera => !TimelineViewModel.HasRecordingOnPosition(camera, position)).ToList();
            var camerasWithHiddenRecording = TimelineViewModel.Cameras.Where(camera => TimelineViewModel.HasHiddenRecordingOnPosition(camera, position)).ToList();
            scrubbingStateService.UpdatePosition(position, TimelineViewModel.EndDate, TimelineViewModel.ZoomFactor, camerasInRecordingGap, camerasWithHiddenRecording);
        }

        private void ResumePlayState()
        {
            if (StreamControllers.IsPaused == false)
            {
                StreamControllers.Play(false); //If stream was playing before then start it
            }
        }

        /// <summary>
        /// True pauses with Pause(false) without changing the stored play state; false resumes only
        /// streams that were playing.
        /// </summary>
        private void OnShowScrubbingFramesChanged(object sender, EventArgs<bool> e)
        {
            if (e.Data)
            {
                StreamControllers.Pause(false);
            }
            else
            {
                ResumePlayState();
            }
        }

        /// <summary>
        /// Skips while the user scrubs or jumps, or the graph is not playing, so the timer never
        /// overwrites a position the user is setting.
        /// </summary>
        private void SyncTick(object sender, ElapsedEventArgs e)
        {
            if (TimelineViewModel.IsScrubbing ||
                TimelineViewModel.IsJumping ||
                scrubbingStateService.IsScrubbing ||
                StreamControllers.GraphState != FilterGraphState.Playing)
            {
                return;
            }

            if (StreamControllers.UtcPosition is { } utcPosition)
            {
                TimelineViewModel.Position = utcPosition;
            }
        }

        private void OnMediaEnded(object sender, AggregatedMediaEndedEventArgs e)
        {
            if (TimelineViewModel.IsScrubbing || scrubbingStateService.IsScrubbing)
            {
                return;
            }

            // Pulls the timeline forward to the streams' position when the timeline lags behind.
            if (StreamControllers.UtcPosition is { } utcPosition &&
                TimelineViewModel.Position < utcPosition)
            {
                //Update position in case the TCPLaybackController is behind the position of one or more cameras.
                TimelineViewModel.Position = utcPosition;
            }

            int distinctCameraWithEvents = TimelineViewModel.CurrentEvents.Values.Flatten().Select(r => r.Camera).Distinct().Count();

            // With events from more than one camera, the position is left alone so one camera
            // ending does not move the others.
            if (distinctCameraWithEvents > 1)
            {
                return;
            }

            // Snaps to the recording end when the position lags; at 10:00:58 with EndInPage
            // 10:01:00 the position becomes 10:01:00.
            if (e.Recording?.End is { } end &&
                TimelineViewModel.Position < e.Recording.EndInPage)
            {
                // goto recording end time if current position is lagging behind
                Log.Debug(Txt.I($"Media ended at {TimelineViewModel.Position.ToDetailedString()} "),
                    $"which is before recording end: {e.Recording.EndInPage.ToDetailedString()}. ",
                    $"Position changed to recording end time.");
                TimelineViewModel.Position = e.Recording.EndInPage;
            }
        }

        private void OnNavigateToCameraRequest(object sender, System.EventArgs e)
        {
            // Only arguments carrying a camera are forwarded; any other argument type is dropped.
            if (e is EventArgs<CameraModel> eventArg)
            {
                NavigateToCameraRequest?.Invoke(sender, eventArg);
            }
        }
    }
}
