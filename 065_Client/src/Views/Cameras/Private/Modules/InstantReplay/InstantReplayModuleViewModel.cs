/*
 * Drives the instant-replay mode of a camera tile. It picks a recorded segment around the timeline
 * position, asks the base module to open or close a playback stream for it, and keeps the timeline
 * and the stream in step. Recording choices arrive through the timeline's recordings-changed event
 * and wait in a pending slot; UpdateEventStream promotes the pending recording to the current one
 * and then starts or closes the stream. While the stream plays, a 50 ms timer copies its position
 * into the timeline; during a scrub the stream is paused, positions go through the shared
 * scrubbing service, and any recording switch waits until the scrub ends. OnLoaded must run before
 * the timer, the event handlers and quality-driven refreshes work, and OnUnloaded undoes them.
 */
using System;
using ViewFramePlayState = Client.Common.UI.Controls.Streaming.CameraStream.ViewFramePlayState;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.Cameras.Data;
using Client.Common.Extensions;
using Client.Common.Extensions.System;
using Client.Common.Extensions.System.Threading;
using Client.Common.UI.Controls.ManualButtons;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Controls.TimeLine.Private;
using Client.Common.UI.Controls.TimeLine.TimelineFilter;
using Client.Common.UI.Customization;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Views.Scrubbing;
using CA.Core.Telemetring;
using WindowsClientApi.Streaming.MediaStreaming;
using Timer = System.Timers.Timer;
using ILiveViewUserSettings = Client.Views.Settings.ILiveViewUserSettings;

namespace Client.Views.Cameras.Private.Modules.InstantReplay
{
    internal class InstantReplayModuleViewModel : ModuleViewModelBase, IInstantReplayModuleViewModel
    {
        /// <summary>
        /// Shared with other views. This module reports its tab, its scrub start and stop, and its
        /// scrubbed positions to it, and follows its scrubbing and seek events.
        /// </summary>
        private readonly IScrubbingStateService scrubbingStateService;
        private readonly IRenderingClientSettings renderingClientSettings;
        private readonly IDispatcherService dispatcherService;
        private readonly ILiveViewUserSettings liveViewUserSettings;
        /// <summary>
        /// Guards currentRecording and newRecording, which are read from the UI thread, the timer
        /// thread and stream-event threads; every access below goes through it.
        /// </summary>
        private readonly System.Threading.ReaderWriterLock currentRecordingLock = new System.Threading.ReaderWriterLock();
        /// <summary>
        /// The recording the open stream was started for; only UpdateEventStream replaces it.
        /// </summary>
        private RecordingModel currentRecording;
        /// <summary>
        /// The recording chosen from the latest timeline data but not yet streamed; it differs from
        /// currentRecording while a change is pending, for example during a scrub.
        /// </summary>
        private RecordingModel newRecording;
        /// <summary>
        /// True only between OnLoaded and OnUnloaded; quality changes outside that window are
        /// stored but trigger no refresh.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Set when the user pauses through PlayPauseToggle, so that the end of a scrub leaves the
        /// stream paused instead of resuming it; it is also passed along when a new stream is
        /// started.
        /// </summary>
        private bool resumePauseAfterDrag;
        private Timer syncTimer;
        private bool firstTimeSearchDone;
        /// <summary>
        /// Set when a new recording is promoted and cleared only when a new StreamController is
        /// assigned. While it is set, TimelineSyncTick stops copying the stream position, so the
        /// timeline does not follow the outgoing stream.
        /// </summary>
        private bool isTimelinePaused;

        public InstantReplayModuleViewModel(
            IScrubbingStateService scrubbingStateService,
            IRenderingClientSettings renderingClientSettings,
            ITimelineViewModel timelineViewModel,
            ICustomizationClientSettings customizationClientSettings,
            IDispatcherService dispatcherService,
            ILiveViewUserSettings liveViewUserSettings,
            ITimelineFilterControlViewModel timelineFilterControlViewModel,
            IManualRecorderButtonViewModel manualRecorderButtonViewModel)
            : base(customizationClientSettings)
        {
            this.scrubbingStateService = scrubbingStateService;
            this.renderingClientSettings = renderingClientSettings;
            this.dispatcherService = dispatcherService;
            this.liveViewUserSettings = liveViewUserSettings;
            ManualRecorderButtonViewModel = manualRecorderButtonViewModel;
            TimelineFilterControlViewModel = timelineFilterControlViewModel;

            TimelineViewModel = timelineViewModel;
            LiveCommand = new RelayCommand(RequestChangeToModule<ILiveModuleViewModel>);
            PlayPauseCommand = new RelayCommand(PlayPauseToggle);

            // Starts at the closest zoom with the playhead 5 seconds before the current UTC time,
            // so replay opens just behind live.
            TimelineViewModel.ZoomFactor = TimelineHelper.MaxZoomFactor;
            TimelineViewModel.Position = DateTime.UtcNow.AddSeconds(-5);
        }   

        public ICommand LiveCommand { get; }
        public ICommand PlayPauseCommand { get; }
        public bool IsPlaying
        {
            get
            {
                var controller = StreamController;
                // False when there is no controller; any graph state other than Playing, including
                // paused or unset, counts as not playing.
                return controller != null && controller.GraphState == FilterGraphState.Playing;
            }
        }
        public ITimelineViewModel TimelineViewModel { get; }
        public ITimelineFilterControlViewModel TimelineFilterControlViewModel { get; }
        public IManualRecorderButtonViewModel ManualRecorderButtonViewModel { get; }

        public override Guid TabId
        {
            get { return Get<Guid>(); }
            set
            {
                Set(value);
                // Keeps the scrubbing service on the same tab as this module.
                scrubbingStateService.TabId = value;
            }
        }

        public override IStreamController StreamController
        {
            get { return Get<IStreamController>(); }
            set
            {
                // Handlers come off the old controller before the value changes, so events from a
                // replaced stream no longer reach this module.
                if (StreamController != null)
                {
                    StreamController.StateChanged -= OnPlayPauseChanged;
                    StreamController.MediaEnded -= OnMediaEnded;
                }
                // A fresh controller means the pending switch has completed, so the timeline may
                // follow the stream position again.
                isTimelinePaused = false;
                Set(value);
                if (value == null)
                {
                    // With no controller the pending recording is cleared; the current recording
                    // is left as it is.
                    SetNewEvent(null);
                }
                // Handlers attach only while the module is enabled; OnLoaded attaches only
                // StateChanged, so MediaEnded is wired solely here.
                if (value != null && IsEnabled)
                {
                    value.StateChanged += OnPlayPauseChanged;
                    value.MediaEnded += OnMediaEnded;
                }
                // Raised on every assignment, including null, so bindings to IsPlaying reflect the
                // new controller.
                OnPlayPauseChanged(this, null);
            }
        }

        public override CameraViewFrame CameraViewFrame
        {
            get { return Get<CameraViewFrame>(); }
            set
            {
                Set(value);
                // The timeline and the manual recorder button are redirected only when the frame
                // carries a camera; a null frame or camera leaves their previous camera in place.
                if (value?.Camera != null)
                {
                    TimelineViewModel.Cameras = new List<CameraModel> { value.Camera };
                    ManualRecorderButtonViewModel.Camera = value.Camera;
                }
            }
        }

        public override bool IsInitialized
        {
            get { return Get<bool>(); }
            set {
                Set(value);

                // Once initialized with a known recording, the stream is requested at the current
                // playhead; a false value, or no recording, requests nothing.
                var recording = currentRecordingLock.Read(() => currentRecording);
                if (value && recording != null)
                {
                    RequestStartStream(new StartStreamEventArgs(
                        recording, 
                        TimelineViewModel.Position, 
                        false, 
                        false, 
                        1.0, 
                        StreamController?.PtzState));
                }
            }
        }

        public override ViewFramePlayState PlayState
        {
            get { return Get<ViewFramePlayState>(); }
            set
            {
                Set(value);

                // Makes the same start request as IsInitialized when the play state becomes Play;
                // any other play state only stores the value.
                var recording = currentRecordingLock.Read(() => currentRecording);
                if (value == ViewFramePlayState.Play && recording != null)
                {
                    RequestStartStream(new StartStreamEventArgs(
                        recording, 
                        TimelineViewModel.Position, 
                        false, 
                        false, 
                        1.0, 
                        StreamController?.PtzState));
                }
            }
        }    

        public override QualityLevel ForcedQualityLevel
        {
            get { return Get<QualityLevel>(); }
            set
            {
                // Assigning the same level returns early, so no refresh runs.
                if (value == ForcedQualityLevel)
                {
                    return;
                }

                Set(value);
                // The value is stored before this check, so when the module is not loaded or is
                // disabled only the refresh is skipped.
                if (!isLoaded || !IsEnabled)
                {
                    return;
                }

                RefreshCurrentRecording();
            }
        }

        public override bool IsSelected
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                // When selection must come before PTZ movement, the EnablePtzMovement change is
                // raised 400 ms after selection, off the UI thread; deselecting, or having the
                // setting off, raises it at once.
                if (value && liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement)
                {
                    Task.Run(async () =>
                    {
                        await Task.Delay(400);
                        OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
                    }).FailOnFaulted();
                }
                else
                {
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
                }
            }
        }

        /// <summary>
        /// With the setting on, movement follows selection; with it off, movement is always
        /// allowed. For example, setting on and IsSelected false gives false, while setting off
        /// gives true regardless of selection.
        /// </summary>
        public bool EnablePtzMovement =>
            (liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement && IsSelected) ||
             !liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement;

        public override QualityLevel QualityLevel
        {
            get { return Get<QualityLevel>(); }
            set
            {
                if (value == QualityLevel)
                {
                    return;
                }

                Set(value);
                // Refreshes only for a real level change while loaded and enabled. Auto is
                // ignored, and a forced level other than Auto takes priority: a new non-Auto
                // QualityLevel while ForcedQualityLevel is not Auto is stored, but the current
                // recording is kept.
                if (!isLoaded || !IsEnabled || QualityLevel == QualityLevel.Auto || ForcedQualityLevel != QualityLevel.Auto)
                {
                    return;
                }

                RefreshCurrentRecording();
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "We need a timer less than a second")]
        public override void OnLoaded()
        {
            base.OnLoaded();

            // Each subscription here is paired with a removal in OnUnloaded.
            liveViewUserSettings.PropertyChanged += LiveViewUserSettingsOnPropertyChanged;
            renderingClientSettings.PropertyChanged += RenderingClientSettingsOnPropertyChanged;
            TimelineViewModel.CurrentRecordingsChanged += OnCurrentRecordingsChanged;
            TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;
            scrubbingStateService.IsScrubbingChanged += OnIsScrubbingChanged;
            scrubbingStateService.UpdateStreamPositionRequested += OnUpdateStreamPositionRequested;

            // Puts the timeline into playback mode for as long as this module is loaded.
            TimelineViewModel.IsPlaybackMode = true;

            if (StreamController != null)
            {
                // Only StateChanged is attached here; MediaEnded is attached by the
                // StreamController setter.
                StreamController.StateChanged += OnPlayPauseChanged;
            }

            // Disposes any timer left by an earlier load, so a repeated OnLoaded does not leave
            // two timers ticking.
            syncTimer?.Dispose();
            // With AutoReset and a 50 ms interval, Elapsed fires repeatedly on thread-pool threads
            // until the timer is stopped. It starts disabled and runs only while the module is
            // enabled.
            syncTimer = new Timer(50)
            {
                Enabled = false,
                AutoReset = true
            };
            syncTimer.Elapsed += TimelineSyncTick;
            if (IsEnabled)
            {
                // Stop before Start restarts the timer from a known state; OnIsEnabled does the
                // same.
                syncTimer.Stop();
                syncTimer.Start();
            }

            // Set last, so quality setters fired during loading do not refresh before the handlers
            // are attached.
            isLoaded = true;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Cleared first, so quality changes arriving during teardown no longer trigger a
            // refresh.
            isLoaded = false;

            liveViewUserSettings.PropertyChanged -= LiveViewUserSettingsOnPropertyChanged;
            renderingClientSettings.PropertyChanged -= RenderingClientSettingsOnPropertyChanged;
            TimelineViewModel.CurrentRecordingsChanged -= OnCurrentRecordingsChanged;
            TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;
            scrubbingStateService.IsScrubbingChanged -= OnIsScrubbingChanged;
            scrubbingStateService.UpdateStreamPositionRequested -= OnUpdateStreamPositionRequested; 

            TimelineViewModel.IsPlaybackMode = false;
            // Clears the shared scrubbing state this module may have reported.
            scrubbingStateService.Clear();
            
            if (StreamController != null)
            {
                StreamController.StateChanged -= OnPlayPauseChanged;
            }

            if (syncTimer != null)
            {
                // The timer is detached, disposed and dropped; OnLoaded creates a new one.
                syncTimer.Elapsed -= TimelineSyncTick;
                syncTimer?.Dispose();
                syncTimer = null;
            }
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            // When streams are kept open on inactive tabs, the stream survives navigation;
            // otherwise it closes. RenderingClientSettingsOnPropertyChanged closes it later if the
            // setting is turned off while the tab is away.
            if (renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs)
            {
                return;
            }
            RequestCloseStream();
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            // With a known recording, the stream is restarted only if the controller is missing or
            // its graph state is NotSet; a playing or paused stream is left alone.
            var ev = currentRecordingLock.Read(() => currentRecording);
            if (ev != null)
            {
                //If we are already streaming, don't do anything
                if (StreamController != null && StreamController.GraphState != FilterGraphState.NotSet)
                {
                    return; 
                }
                RequestStartStream(new StartStreamEventArgs(ev, TimelineViewModel.Position, false, true, 1.0, StreamController?.PtzState));
                return;
            }

            // Without a current recording, the timeline's current data is run through the
            // recording choice again.
            RefreshCurrentRecording();
        }

        public override void OnHotkeyTriggered(HotkeyEventArgs e)
        {
            // Five hotkeys are handled and marked handled. TogglePlaybackMode and any other name
            // fall through without SetHandled, so the event stays unhandled.
            switch (e.Name)
            {
                case HotkeyName.PlayPauseStream:
                    PlayPauseToggle();
                    e.SetHandled();
                    break;
                case HotkeyName.ToggleInstantReplayMode:
                    RequestChangeToModule<ILiveModuleViewModel>();
                    e.SetHandled();
                    break;
                case HotkeyName.TimelineZoomIn:
                    e.SetHandled();
                    TimelineViewModel.StepZoomIn();
                    break;
                case HotkeyName.TimelineZoomOut:
                    e.SetHandled();
                    TimelineViewModel.StepZoomOut();
                    break;
                case HotkeyName.RefreshTimeline:
                    e.SetHandled();
                    TimelineViewModel.RefreshTimelinePages();
                    break;
                case HotkeyName.TogglePlaybackMode:
                    break;
                default:
                    break;
            }
        }

        public override void OnIsEnabled()
        {
            base.OnIsEnabled();
            // Entering replay is tracked, then the playhead jumps back to 5 seconds before now,
            // and a known recording is restarted at that new position.
            TrackInstantReplay(true);
            var ev = currentRecordingLock.Read(() => currentRecording);
            TimelineViewModel.Position = DateTime.UtcNow.AddSeconds(-5);

            if (ev != null)
            {
                RequestStartStream(new StartStreamEventArgs(ev, TimelineViewModel.Position, false, true, 1.0, StreamController?.PtzState));
            }

            if (isLoaded)
            {
                // The timer restart and page reload happen only once loaded; before OnLoaded there
                // is no timer, and OnLoaded starts one itself.
                syncTimer?.Stop();
                syncTimer?.Start();
                TimelineViewModel.RefreshTimelinePages(); 
            }
        }

        public override void OnIsDisabled()
        {
            base.OnIsDisabled();
            // The timer is stopped but kept, so OnIsEnabled can restart it.
            TrackInstantReplay(false);
            RequestCloseStream();
            syncTimer?.Stop();
        }

        public override void SetIsSelected(bool isSelected)
        {
            IsSelected = isSelected;
        }

        protected override void RequestCloseStream()
        {
            // MediaEnded is detached from the outgoing controller before the base class closes the
            // stream, so the end of that stream does not reach OnMediaEnded. The StreamController
            // setter attaches the handler to the next controller.
            if (IsEnabled && StreamController != null)
            {
                StreamController.MediaEnded -= OnMediaEnded;
            }

            base.RequestCloseStream();
        }

        protected override void RequestStartStream(StartStreamEventArgs args)
        {
            // Makes the same detach before a new stream is requested; the handler returns when a
            // new controller is assigned while the module is enabled.
            if (IsEnabled && StreamController != null)
            {
                StreamController.MediaEnded -= OnMediaEnded;
            }

            base.RequestStartStream(args);
        }

        private void RefreshCurrentRecording()
        {
            // Replays the recordings-changed path with the timeline's present recordings and
            // events for this camera, as though the timeline had raised the event. It needs
            // CameraViewFrame and its camera to be set.
            OnCurrentRecordingsChanged(this, new TimelineEventArgs(CameraViewFrame.Camera, TimelineViewModel.CurrentRecordings[CameraViewFrame.Camera], TimelineViewModel.CurrentEvents[CameraViewFrame.Camera]));
        }

        private void OnPlayPauseChanged(object sender, GraphStateChangedEventArgs e)
        {
            // The handler can run on a stream thread, so the command requery is posted to the UI
            // thread without waiting, while the IsPlaying change is raised directly.
            dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsPlaying)));
        }

        private void PlayPauseToggle()
        {
            Log.Info("Controlevent - Play paused pressed");
            var currentRecording = currentRecordingLock.Read(() => this.currentRecording);
            // With nothing to play, the button jumps the timeline to the next event and clears
            // resumePauseAfterDrag so the next stream is not held paused; if there is no next
            // event, the timeline pages are reloaded.
            if (currentRecording == null)
            {
                Log.Info("No event, jump to next");
                resumePauseAfterDrag = false;
                if (!TimelineViewModel.GoToStartOfNextEvent())
                {
                    Log.Info("No events at all, refresh live page");
                    TimelineViewModel.RefreshTimelinePages();
                }
                return;
            }

            var controller = StreamController;
            // A missing controller, or one without an initial position, is treated as not ready
            // and is only logged.
            if (controller?.Configuration.InitialUtcPosition == null)
            {
                Log.Warn("Invalid controller, {0}", controller?.Configuration);
                return;
            }

            switch (controller.GraphState)
            {
                // Before playing, the stream is moved to the timeline playhead, since the playhead
                // may have moved while paused.
                case FilterGraphState.NotPlaying:
                    Log.Info("Stream playing");
                    resumePauseAfterDrag = false;
                    controller.UtcPosition = TimelineViewModel.Position;
                    controller.Play();
                    break;
                case FilterGraphState.Playing:
                    Log.Info("Stream paused");
                    // Recording the pause keeps the stream paused after a later scrub ends.
                    controller.Pause(false);
                    resumePauseAfterDrag = true;
                    break;
                default:
                    Log.Warn("Invalid state of controller: {0}", controller.GraphState);
                    break;
            }
        }

        /// <summary>
        /// Promotes the pending recording under the writer lock, then starts or closes the stream
        /// outside the lock. If pending and current are equal, nothing happens, and the finally
        /// block still releases the lock on that early return; the -1 timeout waits without limit.
        /// For example, with current A and pending B, current becomes B, the timeline stops
        /// following the old stream, and a smooth start for B at the playhead is requested. A null
        /// pending recording closes the stream instead.
        /// </summary>
        private void UpdateEventStream(bool updateSnapshot = false)
        {
            RecordingModel recording;
            try
            {
                currentRecordingLock.AcquireWriterLock(-1);

                if (newRecording == currentRecording)
                {
                    return;
                }

                isTimelinePaused = true;
                currentRecording = newRecording;
                recording = newRecording;
            }
            finally
            {
                currentRecordingLock.ReleaseWriterLock();
            }

            if (recording != null)
            {
                RequestStartStream(new StartStreamEventArgs(recording, TimelineViewModel.Position, resumePauseAfterDrag, updateSnapshot, 1.0, StreamController?.PtzState) { IsSmooth = true });
                return;
            }
            RequestCloseStream();
        }

        /// <summary>
        /// Only records the choice; nothing is streamed until UpdateEventStream promotes it.
        /// </summary>
        private void SetNewEvent(RecordingModel ev)
        {
            currentRecordingLock.Write(() =>
            {
                newRecording = ev;
            });
        }

        private void OnCurrentRecordingsChanged(object sender, TimelineEventArgs e)
        {
            // An empty event list clears the pending recording; otherwise the best of the
            // recordings for the current quality becomes pending.
            if (!e.Events.Any())
            {
                SetNewEvent(null);
            }
            else
            {
                var bestRecording = RecordingHelper.GetBestRecording(e.Recordings.ToList(), GetQuality());
                SetNewEvent(bestRecording);
            }

            // During a scrub only the pending choice is kept; OnIsScrubbingChanged promotes it
            // when the scrub ends.
            if (TimelineViewModel.IsScrubbing || scrubbingStateService.IsScrubbing)
            {
                return;
            }

            // Passed on as updateSnapshot to the start request.
            UpdateEventStream(true);

            var hasRecording = currentRecordingLock.Read(() => currentRecording != null);
            //If we dont have any recording in our current time position, automatically change to closest one
            if (!hasRecording && e.IsTriggeredFromPositionChange)
            {
                TimelineViewModel.GoToStartOfNextEvent();
            }
        }

        /// <summary>
        /// Runs every 50 ms on a timer thread. The playhead follows the stream only when the module
        /// is enabled, neither the timeline nor the shared service is scrubbing, no new controller
        /// is awaited, and the graph is Playing; in any other case the timeline stays where it is.
        /// </summary>
        private void TimelineSyncTick(object sender, EventArgs e)
        {
            if (!IsEnabled || isTimelinePaused || TimelineViewModel.IsScrubbing || scrubbingStateService.IsScrubbing ||
                StreamController == null || StreamController.GraphState != FilterGraphState.Playing)
            {
                return;
            }

            var posisition = StreamController.UtcPosition;
            TimelineViewModel.Position = posisition;
        }

        private void TimelineViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Timeline changes are ignored while disabled, including scrubbing, so the shared
            // service hears nothing from a disabled module.
            if (!IsEnabled)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(ITimelineViewModel.IsLoading):
                    var recording = currentRecordingLock.Read(() => currentRecording);
                    // After the first load finishes, and only once per instance, a timeline with
                    // no recording anywhere is moved to the next event, or to the previous one if
                    // there is no next.
                    if (!TimelineViewModel.IsLoading && !firstTimeSearchDone)
                    {
                        firstTimeSearchDone = true;

                        //Check if tabs has been closed and new has been opened.
                        if (recording != null || TimelineViewModel.CurrentRecordings.Values.Flatten().Any())
                        {
                            return;
                        }
                        Log.Debug("First time search for closest recording");
                        if (!TimelineViewModel.GoToStartOfNextEvent())
                        {
                            TimelineViewModel.GoToStartOfPreviousEvent();
                        }
                    }
                    break;
                case nameof(ITimelineViewModel.IsScrubbing):
                    // Reports this camera's scrub start and stop to the shared service.
                    if (TimelineViewModel.IsScrubbing)
                    {
                        scrubbingStateService.SetScrubbingStarted(new List<CameraModel> { CameraViewFrame.Camera });
                    }
                    else
                    {
                        scrubbingStateService.SetScrubbingStopped(false);
                    }
                    break;
                case nameof(ITimelineViewModel.IsUpdatingPostion):
                    // A programmatic position update is handled like a scrub. The stream pauses at
                    // the start; at the end it is first moved to the new playhead and then resumed
                    // or switched.
                    if (TimelineViewModel.IsUpdatingPostion)
                    {
                        OnIsScrubbingChanged(this, new Telvonex.Core.Threading.EventArgs<bool>(true));
                    }
                    else
                    {
                        OnUpdateStreamPositionRequested(this, EventArgs.Empty);
                        OnIsScrubbingChanged(this, new Telvonex.Core.Threading.EventArgs<bool>(false));
                    }
                    break;
                case nameof(ITimelineViewModel.Position):
                    // Only user scrubbing publishes positions, together with the end date and
                    // zoom; programmatic updates are not forwarded.
                    if (TimelineViewModel.IsScrubbing && !TimelineViewModel.IsUpdatingPostion)
                    {
                        scrubbingStateService.UpdatePosition(TimelineViewModel.Position, TimelineViewModel.EndDate, TimelineViewModel.ZoomFactor);
                    }
                    break;
            }
        }

        private void OnUpdateStreamPositionRequested(object sender, EventArgs e)
        {
            var controller = StreamController;
            // Seeks the stream to the playhead only when a controller with an initial position
            // exists; otherwise the request is dropped.
            if (controller?.Configuration.InitialUtcPosition == null)
            {
                return;
            }
            controller.UtcPosition = TimelineViewModel.Position;
        }

        private void OnIsScrubbingChanged(object sender, Telvonex.Core.Threading.EventArgs<bool> e)
        {
            var controller = StreamController;
            // The start of a scrub pauses the stream without touching resumePauseAfterDrag.
            if (e.Data)
            {
                if (controller != null)
                {
                    controller.Pause(false);
                }
                return;
            }

            var hasNewRecording = false;
            currentRecordingLock.Read(() => { hasNewRecording = newRecording != currentRecording; });

            // At the end of a scrub, a recording change deferred during it takes priority:
            // commands are requeried synchronously on the UI thread and the new recording is
            // streamed. With no change, the stream resumes unless the user had paused it.
            if (hasNewRecording)
            {
                dispatcherService.DispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
                UpdateEventStream();
            }
            else if (!resumePauseAfterDrag && controller != null)
            {
                controller.Play();
            }
        }

        private void OnMediaEnded(object sender, MediaEndedEventArgs e)
        {
            var controller = StreamController;
            // Only the end of the current controller's stream counts, and only while enabled and
            // not scrubbing.
            if (controller == null || controller != sender || scrubbingStateService.IsScrubbing || !IsEnabled)
            {
                return;
            }
            var recording = currentRecordingLock.Read(() => currentRecording);
            // The playhead is placed at the stream's final position. For a recording with an end,
            // it is pushed forward to EndInPage if the stream stopped short, and it is never moved
            // backwards; for example, a stream ending 2 s before EndInPage moves the playhead 2 s
            // forward.
            TimelineViewModel.Position = controller.UtcPosition;
            if (recording != null && recording.End.HasValue)
            {
                if (TimelineViewModel.Position < recording.EndInPage)
                {
                    TimelineViewModel.Position = recording.EndInPage;
                }
            }
            // A snapshot is requested before the stream is closed.
            RequestSnapshot();
            RequestCloseStream();
        }

        private void LiveViewUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the selection-before-PTZ setting matters here, since it changes
            // EnablePtzMovement without any change in selection.
            if (e.PropertyName != nameof(ILiveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement))
            {
                return;
            }
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
        }

        private void RenderingClientSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Once keeping streams open is turned off, closes a stream left open on a tab that is
            // not shown, matching what OnNavigatedFrom would have done.
            if (e.PropertyName == nameof(IRenderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs) && !renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs && !IsNavigatedTo)
            {
                RequestCloseStream();
            }
        }

        private static void TrackInstantReplay(bool isInstantReplayShowing)
        {
            // Nothing is sent when telemetry is disabled; otherwise one event is recorded for each
            // enable or disable.
            if (!Telemetry.IsEnabled)
            {
                return;
            }

            Telemetry.Event(TelemetryCategory.Client, isInstantReplayShowing ? "InstantReplayOpened" : "InstantReplayClosed", null, false, false);
        }
    }
}
