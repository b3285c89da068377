/*
 * Runs one camera view in playback. It plays the recording at the timeline position and keeps the
 * stream and the timeline in step in both directions. The timeline view model raises
 * CurrentRecordingsChanged. UpdateNextRecording then stores the best recording as newRecording,
 * and UpdateRecordingStream promotes it to currentRecording and asks the base class to start or
 * close the stream. A 50 ms timer copies the stream's position back into the timeline while
 * playing. Scrubbing, jumping and marker drags go through scrubbingStateService, which shows still
 * frames while the stream is paused. Event handlers and the timer exist only between OnLoaded and
 * OnUnloaded, and both recording fields are shared under one reader/writer lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using WindowsClientApi.Streaming.MediaStreaming;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.Cameras.Data;
using Client.Common.Extensions.System.Threading;
using Client.Common.UI.Controls.CameraViewButtons;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.CameraStream.Private;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Controls.TimeLine.Private;
using Client.Common.UI.Controls.TimeLine.TimelineFilter;
using Client.Common.UI.Customization;
using Client.Common.UI.UIHelpers;
using Client.Recordings.Scrubbing;
using Client.Views.Cameras;
using Client.Views.Data;
using Client.Views.Settings;
using Client.Views.Tab.Playback;
using Client.Views.Tab.Playback.Settings;
using Telvonex.UI.UIDispatcher;
using Timer = System.Timers.Timer;

namespace Client.Common.UI.Controls.Streaming.Playback
{
    public class PlaybackModuleBase : CameraStreamModuleBase
    {
        /// <summary>
        /// Set to true the first time the timeline finishes loading while the module is enabled,
        /// which allows the one-time search for the nearest recording to run only once. Nothing in
        /// this class sets it back to false.
        /// </summary>
        internal bool FirstTimeSearchDone;

        /// <summary>
        /// Guards currentRecording and newRecording, which are read from timer ticks and Task.Run
        /// continuations as well as from UI events. Code uses the Read and Write helpers, except
        /// UpdateRecordingStream, which takes the writer lock directly so it can compare and swap
        /// in one step.
        /// </summary>
        private readonly ReaderWriterLock currentRecordingLock = new ReaderWriterLock();

        private readonly IScrubbingStateService scrubbingStateService;

        private readonly IRenderingClientSettings renderingClientSettings;

        private readonly IDispatcherService dispatcherService;

        private readonly ILiveViewUserSettings liveViewUserSettings;

        private readonly IPlaybackAuditLog playbackAuditLog;

        private readonly IHotkeyContinuousService hotkeyContinuousService;

        private readonly IExclusivelyListeningNotificationService exclusivelyListeningNotificationService;

        private readonly IRecordingUserSettings recordingUserSettings;

        /// <summary>
        /// The recording the stream was last started for. Null means there is nothing to play at
        /// the current position, and several paths then fall back to RefreshCurrentRecording or
        /// GoToStartOfNextRecording.
        /// </summary>
        private RecordingModel currentRecording;

        private bool isLoaded;

        /// <summary>
        /// Candidate recording chosen by UpdateNextRecording. It only becomes currentRecording in
        /// UpdateRecordingStream, so the two can differ while scrubbing blocks the switch.
        /// </summary>
        private RecordingModel newRecording;

        /// <summary>
        /// Created in OnLoaded and disposed in OnUnloaded. It ticks only while the module is
        /// enabled, so code outside that window must use null-conditional calls.
        /// </summary>
        private Timer syncTimer;

        /// <summary>
        /// Set to true when a new recording is promoted and cleared when a new StreamController is
        /// assigned. While it is true, TimelineSyncTick does not copy the old controller's position
        /// into the timeline.
        /// </summary>
        private bool isTimelinePaused;

        /// <summary>
        /// Cancels the delayed hiding of the scrubbing frame. A new source is created each time
        /// scrubbing ends on a recording, and the source is cancelled when scrubbing starts again
        /// or the module unloads.
        /// </summary>
        private CancellationTokenSource cts;

        public PlaybackModuleBase(ICustomizationClientSettings customizationClientSettings,
                                     IScrubbingStateService scrubbingStateService, IRenderingClientSettings renderingClientSettings,
                                     ITimelineViewModel timelineViewModel, IDispatcherService dispatcherService, ILiveViewUserSettings liveViewUserSettings,
                                     ITimelineFilterControlViewModel timelineFilterControlViewModel, IPlaybackAuditLog playbackAuditLog, IHotkeyContinuousService hotkeyContinuousService,
                                     Func<ICameraStreamModule, ICameraViewButtonControlViewModel> cameraViewButtonControlViewModelProvider,
                                     IExclusivelyListeningNotificationService exclusivelyListeningNotificationService,
                                     IRecordingUserSettings recordingUserSettings) :
                                         base(customizationClientSettings)
        {
            this.scrubbingStateService = scrubbingStateService;

            this.renderingClientSettings = renderingClientSettings;
            this.dispatcherService = dispatcherService;
            this.liveViewUserSettings = liveViewUserSettings;
            this.playbackAuditLog = playbackAuditLog;
            this.hotkeyContinuousService = hotkeyContinuousService;
            this.exclusivelyListeningNotificationService = exclusivelyListeningNotificationService;
            this.recordingUserSettings = recordingUserSettings;

            // The provider receives this instance before TimelineViewModel and the commands below
            // are assigned.
            CameraViewButtonControlViewModel = cameraViewButtonControlViewModelProvider.Invoke(this);

            TimelineFilterControlViewModel = timelineFilterControlViewModel;
            TimelineViewModel = timelineViewModel;

            PlayPauseCommand = new RelayCommand(PlayPauseToggle);

            // Starts fully zoomed in, five seconds before now. OnIsEnabled later moves the
            // position back by the instant replay duration.
            TimelineViewModel.ZoomFactor = TimelineHelper.MaxZoomFactor;
            TimelineViewModel.Position = DateTime.UtcNow.AddSeconds(-5);
        }

        public ICommand PlayPauseCommand { get; }

        /// <summary>
        /// The property pattern makes this false both when there is no controller and when its
        /// graph is in any state other than Playing.
        /// </summary>
        public bool IsPlaying => StreamController is { GraphState: FilterGraphState.Playing };

        public ITimelineViewModel TimelineViewModel { get; }
        public ITimelineFilterControlViewModel TimelineFilterControlViewModel { get; }

        public override Guid TabId
        {
            get { return Get<Guid>(); }
            set
            {
                Set(value);

                // Forwarded so the scrubbing state service works for the same tab as this module.
                scrubbingStateService.TabId = value;
            }
        }

        public override IStreamController StreamController
        {
            get { return Get<IStreamController>(); }
            set
            {
                // Handlers are removed from the outgoing controller first, so a replaced or closed
                // stream can no longer drive play state, media-end handling or frame hiding.
                IStreamController oldController = StreamController;
                if (oldController != null)
                {
                    oldController.StateChanged -= OnPlayPauseChanged;
                    oldController.MediaEnded -= OnMediaEnded;
                    oldController.BufferingChanged -= OnBufferingChanged;
                }

                RecordingModel currentRecordings = currentRecordingLock.Read(() => currentRecording);

                // For a new controller on an enabled module with a current recording, picks the
                // camera's video transform that matches the recording's StartInPage.
                if (value != null && IsEnabled && currentRecordings != null)
                {
                    CameraViewFrame.CurrentTransform = StreamServiceHelper.TryGetVideoTransform(CameraViewFrame.Camera.Capabilities.VideoTransforms, currentRecordings.StartInPage);
                }

                // A new controller means the stream has switched, so timeline syncing may resume.
                isTimelinePaused = false;

                Set(value);

                // Handlers are attached only while enabled. A disabled module can hold a
                // controller that raises nothing here.
                if (value != null && IsEnabled)
                {
                    value.StateChanged += OnPlayPauseChanged;
                    value.MediaEnded += OnMediaEnded;
                    value.BufferingChanged += OnBufferingChanged;
                }

                // Passing null args refreshes command state and IsPlaying without writing an audit
                // entry. The null check in OnPlayPauseChanged returns before the audit switch.
                OnPlayPauseChanged(this, null);
            }
        }

        public override CameraViewFrame CameraViewFrame
        {
            get { return Get<CameraViewFrame>(); }
            set
            {
                Set(value);

                // The timeline for this module shows only this view's camera. A frame without a
                // camera leaves the previous list unchanged.
                if (value?.Camera != null)
                {
                    TimelineViewModel.Cameras = new List<CameraModel> { value.Camera };
                }
            }
        }

        public override bool IsInitialized
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);

                RecordingModel currentRecordings = currentRecordingLock.Read(() => currentRecording);

                // Any assignment, true or false, requests a stream start when a current recording
                // exists. The start uses the timeline position and the user's paused choice.
                if (currentRecordings != null)
                {
                    RequestStartStream(
                        new StartStreamEventArgs(currentRecordings, TimelineViewModel.Position,
                            ShowOverlays, IsStreamStartingPaused, 1, StreamController?.PtzState));
                }
            }
        }

        public override ViewFramePlayState PlayState
        {
            get { return Get<ViewFramePlayState>(); }
            set
            {
                Set(value);

                RecordingModel currentRecordings = currentRecordingLock.Read(() => currentRecording);

                // A play state of None with a known recording restarts the stream at the timeline
                // position.
                if (value == ViewFramePlayState.None && currentRecordings != null)
                {
                    RequestStartStream(
                        new StartStreamEventArgs(currentRecordings, TimelineViewModel.Position, ShowOverlays,
                            IsStreamStartingPaused, 1, StreamController?.PtzState));
                }
            }
        }

        public override QualityLevel QualityLevel
        {
            get { return Get<QualityLevel>(); }
            set
            {
                // Returning early on an unchanged value avoids re-running recording selection.
                if (value == QualityLevel)
                {
                    return;
                }

                Set(value);

                // Before OnLoaded, or while disabled, the value is only stored and the next start
                // request picks it up.
                if (!isLoaded || !IsEnabled)
                {
                    return;
                }

                // Without forceReconnect, the stream restarts only if the recording chosen again
                // differs from the current one or the access-denied state forces it.
                RefreshCurrentRecording();
            }
        }

        public override bool ShowOverlays
        {
            get { return Get<bool>(); }
            set
            {
                if (value == ShowOverlays)
                {
                    return;
                }

                Set(value);

                if (!isLoaded || !IsEnabled)
                {
                    return;
                }

                // Forces a reconnect even when the same recording is chosen, since the overlay
                // flag is carried only in the start arguments.
                RefreshCurrentRecording(true);
            }
        }

        public override bool IsSelected
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);

                // When PTZ requires selection first, the change is raised after a short delay
                // instead of at once. Deselection is raised immediately.
                if (value && liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement)
                {
                    Task.Run(async () =>
                    {
                        // Wait an small amount of time for the camera view button to appear
                        await Task.Delay(400);

                        OnPropertyChanged(nameof(EnablePtzMovement));
                    }).CrashOnFaulted();
                }
                else
                {
                    OnPropertyChanged(nameof(EnablePtzMovement));
                }
            }
        }

        public bool IsStreamStartingPaused { get; set; }

        /// <summary>
        /// True when the setting is off, or when it is on and the view is selected. For example,
        /// with the setting on and IsSelected false the result is false.
        /// </summary>
        public bool EnablePtzMovement => liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement && IsSelected || !liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement;

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Hands the timeline's module filters to the filter control before any timeline events
            // are subscribed.
            TimelineFilterControlViewModel.SetModuleFilterTypes(TimelineViewModel.GetModuleFilters());

            liveViewUserSettings.PropertyChanged += LiveViewUserSettingsOnPropertyChanged;
            renderingClientSettings.PropertyChanged += RenderingClientSettingsOnPropertyChanged;

            TimelineViewModel.CurrentRecordingsChanged += OnCurrentRecordingsChanged;
            TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;

            scrubbingStateService.ShowScrubbingFramesChanged += OnShowScrubbingFramesChanged;

            // Switches the shared timeline into playback mode. OnUnloaded turns it off again.
            TimelineViewModel.IsPlaybackMode = true;

            IStreamController controller = StreamController;
            if (controller != null)
            {
                // Only StateChanged is attached here. MediaEnded and BufferingChanged are attached
                // solely by the StreamController setter.
                controller.StateChanged += OnPlayPauseChanged;
            }

            // Disposes any timer left from an earlier load before creating a new one that ticks
            // every 50 ms, about 20 times a second.
            syncTimer?.Dispose();
            syncTimer = new Timer(50) { Enabled = false, AutoReset = true };
            syncTimer.Elapsed += TimelineSyncTick;

            // The timer runs only for an enabled module. OnIsEnabled starts it later otherwise.
            if (IsEnabled)
            {
                syncTimer.Stop();
                syncTimer.Start();
            }

            // Set last, so the QualityLevel and ShowOverlays setters do not refresh before the
            // subscriptions above exist.
            isLoaded = true;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Cleared first, so setter refreshes stop while the module is being torn down.
            isLoaded = false;

            // Stops any pending delayed hide of the scrubbing frame from firing after unload.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;

            liveViewUserSettings.PropertyChanged -= LiveViewUserSettingsOnPropertyChanged;
            renderingClientSettings.PropertyChanged -= RenderingClientSettingsOnPropertyChanged;

            TimelineViewModel.CurrentRecordingsChanged -= OnCurrentRecordingsChanged;
            TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;

            scrubbingStateService.ShowScrubbingFramesChanged -= OnShowScrubbingFramesChanged;

            TimelineViewModel.IsPlaybackMode = false;

            // Clears scrubbing state so it does not carry over into the next load.
            scrubbingStateService.Clear();

            IStreamController controller = StreamController;
            if (controller != null)
            {
                controller.StateChanged -= OnPlayPauseChanged;
            }

            // The handler is removed before disposal. The field is then set to null, so
            // OnIsEnabled and OnIsDisabled skip the timer until the next load.
            if (syncTimer != null)
            {
                syncTimer.Elapsed -= TimelineSyncTick;
                syncTimer?.Dispose();
                syncTimer = null;
            }
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();

            // Stops this view's buttons from taking part in exclusive listening while the tab is
            // inactive.
            exclusivelyListeningNotificationService.Unregister(CameraViewButtonControlViewModel);

            // With keep-open enabled the stream stays open. Otherwise it is closed, and
            // OnNavigatedTo restarts it.
            if (renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs)
            {
                return;
            }

            RequestCloseStream();
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            RecordingModel currentRecordings = currentRecordingLock.Read(() => currentRecording);

            // With a known recording the stream is restarted directly. Without one, selection runs
            // again from the timeline's cached recordings.
            if (currentRecordings != null)
            {
                if (StreamController != null && StreamController.GraphState != FilterGraphState.Unknown)
                {
                    // Stream is already opened and running, no need to request it again
                    return;
                }

                RequestStartStream(new StartStreamEventArgs(currentRecordings, TimelineViewModel.Position, ShowOverlays,
                    IsStreamStartingPaused, 1, StreamController?.PtzState));
            }
            else
            {
                RefreshCurrentRecording();
            }
        }

        public override void OnHotkeyTriggered(HotkeyEventArgs e)
        {
            switch (e.Name)
            {
                // Play/pause acts only if no earlier listener handled the hotkey. The zoom and
                // refresh cases act regardless of Handled.
                case HotkeyName.PlayPauseStream when !e.Handled:
                    PlayPauseToggle();
                    e.SetHandled();
                    break;
                case HotkeyName.TimelineZoomIn:
                    e.SetHandled();
                    // The event is marked handled before the zoom task starts. The task is not
                    // awaited and is passed to CrashOnFaulted.
                    hotkeyContinuousService.DoWhileAsync(e.Name, TimelineViewModel.StepZoomIn, 75)
                       .CrashOnFaulted();
                    break;
                case HotkeyName.TimelineZoomOut:
                    e.SetHandled();
                    hotkeyContinuousService.DoWhileAsync(e.Name, TimelineViewModel.StepZoomOut, 75)
                       .CrashOnFaulted();
                    break;
                case HotkeyName.RefreshTimeline:
                    e.SetHandled();
                    // Reloads timeline pages with true, then moves the controller to the timeline
                    // position so the picture matches the refreshed timeline.
                    TimelineViewModel.RefreshTimelinePages(true);

                    IStreamController controller = StreamController;
                    if (controller != null)
                    {
                        controller.UtcPosition = TimelineViewModel.Position;
                    }

                    break;
            }
        }

        public override void OnIsEnabled()
        {
            base.OnIsEnabled();

            RecordingModel currentRecordings = currentRecordingLock.Read(() => currentRecording);
            // Each enable jumps the timeline back by the instant replay duration. For example, 30
            // seconds puts the position 30 seconds before now, and the start request below uses
            // that position.
            TimelineViewModel.Position =
                DateTime.UtcNow.AddSeconds(-recordingUserSettings.InstantReplayDurationInSeconds);

            if (currentRecordings != null)
            {
                RequestStartStream(
                    new StartStreamEventArgs(currentRecordings, TimelineViewModel.Position, ShowOverlays,
                        IsStreamStartingPaused, 1, StreamController?.PtzState));
            }

            // The timer exists only after OnLoaded. It is restarted and the pages refreshed only
            // in that case.
            if (isLoaded)
            {
                syncTimer?.Stop();
                syncTimer?.Start();

                TimelineViewModel.RefreshTimelinePages();
            }
        }

        public override void OnIsDisabled()
        {
            base.OnIsDisabled();

            // Disabling closes the stream but keeps the timer object, so a later enable can
            // restart it.
            RequestCloseStream();

            syncTimer?.Stop();
        }

        public override void SetIsSelected(bool isSelected)
        {
            IsSelected = isSelected;
        }

        /// <summary>
        /// Playback needs only the general camera license, so the result is just the passed flag.
        /// </summary>
        public override bool CanBeEnabled(bool isCameraLicensed)
        {
            // Playback doesn't depend on cameras to have a Live XProtect Video license, only that they are licensed
            return isCameraLicensed;
        }


        protected override void RequestCloseStream()
        {
            // The position is captured before the base close, so the audit entry records where
            // playback stopped.
            DateTime? position = StreamController?.UtcPosition;

            // MediaEnded is removed from the outgoing controller. It is attached again only when a
            // new controller is assigned while enabled.
            if (IsEnabled && StreamController != null)
            {
                StreamController.MediaEnded -= OnMediaEnded;
            }

            // An audit stop is written only if the stream was actually playing and a position is
            // known.
            if (StreamController?.GraphState == FilterGraphState.Playing && position.HasValue)
            {
                playbackAuditLog.AuditLogStop(CameraViewFrame.Camera, position.Value);
            }

            base.RequestCloseStream();
        }

        protected override void RequestStartStream(StartStreamEventArgs args)
        {
            // Removing MediaEnded from the current controller before a restart keeps its
            // end-of-media event from closing or moving the new playback.
            if (IsEnabled && StreamController != null)
            {
                StreamController.MediaEnded -= OnMediaEnded;
            }

            base.RequestStartStream(args);
        }

        private void RefreshCurrentRecording(bool forceReconnect = false)
        {
            Log.Debug("Refreshing current recording for {0}", CameraViewFrame);

            CameraModel camera = CameraViewFrame.Camera;
            // Without an entry for this camera in CurrentRecordings nothing changes. The candidate
            // recording and the stream are left as they are.
            if (!TimelineViewModel.CurrentRecordings.TryGetValue(camera, out IReadOnlyList<Common.UI.Controls.TimeLine.RecordingModel> recordings))
            {
                Log.Debug("Could not find current recording for {0}", CameraViewFrame);
                return;
            }

            // Events are optional. A missing entry leaves them null, and UpdateNextRecording
            // handles that.
            TimelineViewModel.CurrentEvents.TryGetValue(camera, out IReadOnlyList<EventModel> events);

            // Re-runs the same path as a timeline event, using the current position as the trigger
            // and passing on the reconnect flag.
            OnCurrentRecordingsChanged(this, new TimelineEventArgs(CameraViewFrame.Camera, recordings, events, TimelineViewModel.Position, forceReconnect));
        }


        private void HideScrubbingFrame()
        {
            // Returning here leaves the frame visible. The end-of-scrubbing branch in
            // TimelineViewModelOnPropertyChanged calls this again.
            if (TimelineViewModel.IsScrubbing)
            {
                // Wait until timeline isn't scrubbing
                return;
            }

            scrubbingStateService.StopShowingScrubbingFrames();
        }


        private void OnBufferingChanged(object sender, BufferingChangedEventArgs e)
        {
            // Only the end of buffering matters. Starting to buffer leaves the scrubbing frame as
            // it is.
            if (e.IsBuffering == false)
            {
                Task.Run(async () =>
                {
                    // Don't show the frame at same time as new frame is shown, to get smoother transitions between the frames
                    await Task.Delay(50);

                    HideScrubbingFrame(); // Hides frame when done buffering (meaning that position changed to pos where new frame shows)
                }).CrashOnFaulted();
            }
        }


        private void OnPlayPauseChanged(object sender, GraphStateChangedEventArgs e)
        {
            // The command requery is dispatched to the UI thread, so PlayPauseCommand's CanExecute
            // is re-evaluated there.
            dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);

            OnPropertyChanged(nameof(IsPlaying));

            if (e == null)
            {
                return;
            }

            if (StreamController == null)
            {
                return;
            }

            // Playing writes an audit start and Paused an audit stop at the controller's position.
            // Other states write nothing.
            switch (e.State)
            {
                case FilterGraphState.Playing:
                    playbackAuditLog.AuditLogStart(CameraViewFrame.Camera, StreamController.UtcPosition);
                    break;
                case FilterGraphState.Paused:
                    playbackAuditLog.AuditLogStop(CameraViewFrame.Camera, StreamController.UtcPosition);
                    break;
            }
        }

        private void PlayPauseToggle()
        {
            Log.Info("Controlevent - Play paused pressed");

            RecordingModel currentRecordings = currentRecordingLock.Read(() => currentRecording);

            // With no recording there is nothing to toggle, so selection is refreshed and the user
            // must press again.
            if (currentRecordings == null) // recordings is invalid
            {
                Log.Info("No recording when play pressed, refreshes current recording");
                RefreshCurrentRecording();
                return;
            }

            if (StreamController == null || StreamController.GraphState == FilterGraphState.Unknown)
            {
                // Handles when multiple cameras are displayed - more than 1 is in view, so the module isn't streaming yet
                Log.Info("Recording exist, but no controller, restarting the stream");
                RequestStartStream(
                    new StartStreamEventArgs(currentRecordings, TimelineViewModel.Position, ShowOverlays,
                        IsStreamStartingPaused, 1, StreamController?.PtzState));
                return;
            }

            // Read again because the recording can change between the checks above and here.
            currentRecordings = currentRecordingLock.Read(() => currentRecording);

            if (currentRecordings == null) // no recording ready
            {
                Log.Info("No current recording, trying to jump to next recording");
                IsStreamStartingPaused = false;
                if (!TimelineViewModel.GoToStartOfNextRecording())
                {
                    Log.Info("No recordings at all, refresh live page");
                    TimelineViewModel.RefreshTimelinePages();
                }
                return;
            }

            // A controller with no initial position is treated as a failed connection and is
            // replaced instead of toggled.
            if (StreamController.Configuration.InitialUtcPosition == null) // connection failed - recreate the controller
            {
                currentRecordings = currentRecordingLock.Read(() => currentRecording);
                if (currentRecordings != null)
                {
                    Log.Info("Invalid controller, restarting the stream, {0}", StreamController?.Configuration);
                    RequestStartStream(
                        new StartStreamEventArgs(currentRecordings, TimelineViewModel.Position, ShowOverlays,
                            IsStreamStartingPaused, 1, StreamController?.PtzState));
                }
                else
                {
                    Log.Info("Invalid controller, {0}", StreamController?.Configuration);
                }

                return;
            }

            // Playing becomes paused and paused becomes playing. IsStreamStartingPaused records
            // the choice, so later restarts and the end of scrubbing follow it.
            switch (StreamController.GraphState) // play or pause
            {
                case FilterGraphState.Playing:
                    Log.Info("Stream paused");
                    StreamController.Pause();
                    IsStreamStartingPaused = true;
                    break;

                case FilterGraphState.Paused:
                    Log.Info("Stream playing");
                    IsStreamStartingPaused = false;
                    // The controller moves to the timeline position before playing, because the
                    // timeline may have moved while paused.
                    StreamController.UtcPosition = TimelineViewModel.Position;
                    StreamController.Play();
                    break;

                default:
                    Log.Warn("Invalid state of controller: {0}", StreamController.GraphState);
                    break;
            }
        }

        private void UpdateRecordingStream(bool forceReconnection = false)
        {
            RecordingModel nextRecording;
            try
            {
                // The writer lock covers only the compare and swap. The start and close requests
                // run after it is released.
                currentRecordingLock.AcquireWriterLock(Timeout.Infinite);

                // The same candidate and no forced reconnect means the running stream already
                // fits.
                if (!forceReconnection && newRecording == currentRecording)
                {
                    // No new recording
                    return;
                }

                // Timeline syncing pauses until the new controller arrives through the
                // StreamController setter, which clears the flag.
                isTimelinePaused = true;

                // It is a new recording
                currentRecording = newRecording;

                nextRecording = newRecording;
            }
            finally
            {
                currentRecordingLock.ReleaseWriterLock();
            }

            // A null candidate means nothing playable at this position, so the stream is closed
            // instead of started.
            if (nextRecording != null)
            {
                RequestStartStream(new StartStreamEventArgs(nextRecording, TimelineViewModel.Position, ShowOverlays,
                    IsStreamStartingPaused, 1, StreamController?.PtzState)
                { IsSmooth = true });
            }
            else
            {
                RequestCloseStream();
            }
        }

        private void SetNewRecording(RecordingModel ev)
        {
            // Only stores the candidate. Nothing is started until UpdateRecordingStream promotes
            // it.
            currentRecordingLock.Write(() => { newRecording = ev; });
        }

        private bool IsCurrentPositionHidden()
        {
            CameraModel camera = CameraViewFrame?.Camera;
            // False when there is no frame or camera. Otherwise it asks the timeline about a
            // hidden recording at the current position.
            return camera != null && TimelineViewModel.HasHiddenRecordingOnPosition(camera, TimelineViewModel.Position);
        }

        private void OnCurrentRecordingsChanged(object sender, TimelineEventArgs e)
        {
            // Captured before UpdateNextRecording changes IsPositionAccessDenied, so the change
            // can be detected afterwards.
            bool wasAccessDenied = IsPositionAccessDenied;
            UpdateNextRecording(e);

            // The candidate is still stored above, so UpdateStreamPosition can switch to it when
            // scrubbing or jumping ends.
            if (TimelineViewModel.IsScrubbing ||
                scrubbingStateService.IsScrubbing)
            {
                // Don't start/reconnect until scrubbing has stopped
                return;
            }

            bool hasAccessDeniedStateChanged = wasAccessDenied != IsPositionAccessDenied;
            // Forces a reconnect when the event asks for it, when access was denied before, or
            // when the denied state flipped. For example, denied before and allowed now gives true
            // through wasAccessDenied.
            UpdateRecordingStream(e.ForceReconnection || wasAccessDenied || hasAccessDeniedStateChanged);

            if (e.IsTriggeredFromPositionChange && currentRecordingLock.Read(() => currentRecording == null))
            {
                // This makes sure that we start playback on the closest recording to the right, when changing position to an area with no recording
                TimelineViewModel.GoToStartOfNextRecording();
            }
        }

        private void UpdateNextRecording(TimelineEventArgs e)
        {
            // With no recordings, access is no longer denied and the candidate becomes null, which
            // later closes the stream.
            if (!e.Recordings.Any())
            {
                // We are not allowwed to start playing if there are no recordings
                Log.Debug("0 events at {0} for {1}, setting next recording to null", e.TriggerPosition.LogFormat(), CameraViewFrame);
                IsPositionAccessDenied = false;
                SetNewRecording(null);
                return;
            }

            // One hidden recording marks the whole position as denied. Selection then runs on an
            // empty list instead of the real recordings.
            bool accessDeniedForPosition = e.Recordings.Any(r => r.IsHidden);
            IsPositionAccessDenied = accessDeniedForPosition;

            RecordingModel bestRecording = RecordingHelper.GetBestRecordingOrDefault(accessDeniedForPosition ? new List<RecordingModel>() : e.Recordings.ToList(), GetQuality());
            if (bestRecording == null)
            {
                // Logged as a warning because recordings existed for the position but none was
                // chosen.
                Log.Warn("{0} events, 0 recordings at {1} for {2}, setting next recording to null", e.Events?.Count ?? 0, e.TriggerPosition.LogFormat(), CameraViewFrame);
            }
            else
            {
                Log.Debug("New current events and recordings available at {0} for {1}, setting next recording to {2}", e.TriggerPosition.LogFormat(), CameraViewFrame, bestRecording);
            }

            SetNewRecording(bestRecording);
        }

        private void TimelineSyncTick(object sender, EventArgs e)
        {
            // Syncs only while enabled, playing, not scrubbing, and not waiting for a new
            // controller after a recording switch. Otherwise the timeline would follow a stale or
            // paused stream.
            if (!IsEnabled ||
                isTimelinePaused ||
                TimelineViewModel.IsScrubbing ||
                scrubbingStateService.IsScrubbing ||
                StreamController == null ||
                StreamController.GraphState != FilterGraphState.Playing)
            {
                return;
            }

            // Runs on the timer's thread and writes the controller's current position into the
            // timeline about every 50 ms.
            DateTime position = StreamController.UtcPosition;
            TimelineViewModel.Position = position;
        }

        private void TimelineViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A disabled module ignores every timeline change, including the first-load search
            // below.
            if (!IsEnabled)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(TimelineViewModel.IsLoading):
                    // Runs once, when the first timeline load finishes.
                    if (!TimelineViewModel.IsLoading && !FirstTimeSearchDone)
                    {
                        FirstTimeSearchDone = true;

                        // True if any camera's recording list has at least one item. Null
                        // dictionaries or lists count as none.
                        bool hasAnyRecording = TimelineViewModel.CurrentRecordings?.Values?.Where(x => x != null).Flatten().Any() ?? false;

                        // If recordings exist or one is already current, there is nothing to
                        // search for.
                        if (hasAnyRecording || currentRecordingLock.Read(() => currentRecording) != null)
                        {
                            break;
                        }

                        Log.Debug("First time search for closest recording");

                        // Searches forward first and goes back to the previous recording only if
                        // no later one exists.
                        if (!TimelineViewModel.GoToStartOfNextRecording())
                        {
                            TimelineViewModel.GoToStartOfPreviousRecording();
                        }
                    }

                    break;
                    case nameof(TimelineViewModel.IsScrubbing):
                    case nameof(TimelineViewModel.IsScrubbingMarker):
                        // Scrubbing or marker dragging starts. Any pending hide is cancelled and
                        // still frames are shown for this camera.
                        if (TimelineViewModel.IsScrubbing || TimelineViewModel.IsScrubbingMarker)
                        {
                            cts?.Cancel();
                            cts?.Dispose();
                            cts = null;

                            CameraModel camera = CameraViewFrame?.Camera;
                            if (camera == null)
                            {
                                break;
                            }

                            IReadOnlyList<CameraModel> cameraList = new List<CameraModel> { camera };
                            scrubbingStateService.StartShowingScrubbingFrames(cameraList);
                        }
                        else
                        {
                            // Scrubbing ended on a hidden recording. The candidate is cleared and
                            // UpdateRecordingStream closes the stream if a recording was current,
                            // then the frame is hidden.
                            if (IsCurrentPositionHidden())
                            {
                                SetNewRecording(null);
                                UpdateRecordingStream();
                                HideScrubbingFrame();
                                break;
                            }

                            // Moves the stream to the new position, switching recordings if the
                            // candidate changed during scrubbing.
                            UpdateStreamPosition();

                            // With no candidate there is no stream to wait for, so the frame is
                            // hidden at once.
                            if (newRecording == null)
                            {
                                HideScrubbingFrame();
                                break;
                            }

                            // Replaces any earlier pending hide, so only the latest end of
                            // scrubbing hides the frame.
                            cts?.Cancel();
                            cts?.Dispose();
                            cts = new CancellationTokenSource();

                            Task.Run(async () =>
                            {
                                // If the source was cleared before the task ran, it returns
                                // without hiding.
                                if (!(cts?.Token is { } cancellationToken))
                                {
                                    return;
                                }

                                // Hide the scrubbing frame after a period, because
                                // there is no smooth GOP buffer/transition, that the Frame (GP) takes these 150ms
                                await Task.Delay(150, cancellationToken);

                                HideScrubbingFrame();
                            }).CrashOnFaulted();
                        }

                        break;
                case nameof(TimelineViewModel.IsJumping):
                    // Jumping pauses the stream behind a still frame. When the jump ends, the
                    // stream moves to the new position and playback resumes unless the user
                    // paused.
                    if (TimelineViewModel.IsJumping)
                    {
                        OnShowScrubbingFramesChanged(this, new EventArgs<bool>(true)); // show frame while jumping
                    }
                    else
                    {
                        UpdateStreamPosition();
                        OnShowScrubbingFramesChanged(this, new EventArgs<bool>(false)); // hide frame when done jumping
                    }

                    break;
                case nameof(TimelineViewModel.FirstMarkerPosition):
                    // Marker moves update the scrubbing frame only while a marker is being dragged
                    // and its position is set.
                    if (!TimelineViewModel.IsScrubbingMarker || !TimelineViewModel.FirstMarkerPosition.HasValue)
                    {
                        break;
                    }
                    UpdateScrubbingPosition(TimelineViewModel.FirstMarkerPosition.Value);
                    break;
                case nameof(TimelineViewModel.SecondMarkerPosition):
                    if (!TimelineViewModel.IsScrubbingMarker || !TimelineViewModel.SecondMarkerPosition.HasValue)
                    {
                        break;
                    }
                    UpdateScrubbingPosition(TimelineViewModel.SecondMarkerPosition.Value);
                    break;
                case nameof(TimelineViewModel.Position):
                    // Position changes feed scrubbing only during a real scrub. Jumps and
                    // sync-tick writes are left alone.
                    if (!TimelineViewModel.IsScrubbing || TimelineViewModel.IsJumping)
                    {
                        break;
                    }
                    UpdateScrubbingPosition(TimelineViewModel.Position);
                    break;
            }
        }

        private void UpdateScrubbingPosition(DateTime position)
        {
            // Collects the timeline cameras for which HasRecordingOnPosition is false at the given
            // position.
            IReadOnlyList<CameraModel> camerasWithRecordings =
                TimelineViewModel.Cameras.Where(camera => !TimelineViewModel.HasRecordingOnPosition(camera, position))
                    .ToList();
            IReadOnlyList<CameraModel> camerasWithHiddenRecordings =
                TimelineViewModel.Cameras.Where(camera => TimelineViewModel.HasHiddenRecordingOnPosition(camera, position)).ToList();

            // Sends the position with the timeline end date and zoom factor, along with both
            // camera lists, so the service can pick frames for each camera.
            scrubbingStateService.UpdatePosition(position, TimelineViewModel.EndDate, TimelineViewModel.ZoomFactor, camerasWithRecordings, camerasWithHiddenRecordings);
        }

        private void UpdateStreamPosition()
        {
            IStreamController controller = StreamController;

            // Seeks only a controller that connected, shown by its non-null initial position.
            if (controller?.Configuration.InitialUtcPosition != null)
            {
                controller.UtcPosition = TimelineViewModel.Position;
            }

            bool hasNewRecording = false;
            // Detects a candidate chosen while scrubbing or jumping that has not yet replaced the
            // current recording.
            currentRecordingLock.Read(() => { hasNewRecording = newRecording != currentRecording; });

            if (hasNewRecording)
            {
                // Commands are refreshed because play/pause availability depends on the recording
                // about to be switched in.
                dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);

                UpdateRecordingStream();
            }
            else if (controller == null)
            {
                RecordingModel recordings = currentRecordingLock.Read(() => currentRecording);
                if (recordings != null)
                {
                    RequestStartStream(
                        new StartStreamEventArgs(recordings, TimelineViewModel.Position, ShowOverlays,
                            IsStreamStartingPaused, 1, StreamController?.PtzState));
                }
                else
                {
                    RefreshCurrentRecording();
                }
            }
        }

        private void OnShowScrubbingFramesChanged(object sender, EventArgs<bool> e)
        {
            IStreamController controller = StreamController;
            if (controller == null)
            {
                return;
            }

            if (e.Data)
            {
                controller.Pause(); // Pause underlying stream, as scrubbing image stream will only show one still frame
            }
            else
            {
                // Whether the stream resumes depends on the user's last play/pause choice.
                if (!IsStreamStartingPaused) // Autoplay only wanted when not paused
                {
                    controller.Play(); // Start playing underlying stream again when done scrubbing
                }
            }
        }

        private void OnMediaEnded(object sender, MediaEndedEventArgs e)
        {
            IStreamController controller = StreamController;

            // Events from a replaced controller are ignored, as are events during scrubbing or
            // while disabled.
            if (controller == null || controller != sender || scrubbingStateService.IsScrubbing || !IsEnabled)
            {
                return;
            }

            RecordingModel recordings = currentRecordingLock.Read(() => currentRecording);

            // The timeline moves to where the stream stopped, and never before the recording's
            // EndInPage when an end exists. For example, a stop at 10:00:03 with EndInPage
            // 10:00:05 leaves the timeline at 10:00:05.
            TimelineViewModel.Position = controller.UtcPosition;
            if (recordings?.End != null && TimelineViewModel.Position < recordings.EndInPage)
            {
                TimelineViewModel.Position = recordings.EndInPage;
            }

            // A snapshot is requested only when the position is not hidden, before the stream
            // closes.
            if (!IsCurrentPositionHidden())
            {
                RequestSnapshot();
            }

            RequestCloseStream();
        }

        private void LiveViewUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the PTZ selection setting affects EnablePtzMovement.
            if (e.PropertyName != nameof(liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement))
                return;

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
        }

        private void RenderingClientSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Closes the stream only when keep-open has just been turned off and this tab is not
            // the one navigated to.
            if (e.PropertyName == nameof(renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs)
                && !renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs
                && !IsNavigatedTo)
            {
                RequestCloseStream();
            }
        }
    }
}
