/*
 * Drives the playback stream of one camera tile within a tab and keeps it in step with a shared
 * playback service. OnLoaded registers the camera for its TabId and subscribes to the service's
 * recording, selection, speed and play-start events, and OnUnloaded undoes both. Timeline data
 * from the service picks the best recording for the current quality into newRecording.
 * UpdateRecordingStream then promotes it to currentRecording under a reader-writer lock and starts
 * or closes the stream. Each stream start first marks this tile as starting and drops its stream
 * registration; assigning a StreamController registers it again.
 */
using System;
using ViewFramePlayState = Client.Common.UI.Controls.Streaming.CameraStream.ViewFramePlayState;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.Extensions.System.Threading;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Customization;
using Client.LiveView.Settings;
using Client.Views.Navigation.Playback;
using WindowsClientApi.Streaming.MediaStreaming;
using ILiveViewUserSettings = Client.Views.Settings.ILiveViewUserSettings;

namespace Client.Views.Cameras.Private.Modules.Playback
{
    internal class PlaybackModuleViewModel : ModuleViewModelBase, IPlaybackModuleViewModel
    {
        private readonly IRenderingClientSettings renderingClientSettings;
        private readonly IPlaybackService playbackService;
        private readonly ILiveViewUserSettings liveViewUserSettings;
        /// <summary>
        /// Identifies this tile's stream to the service; it is fixed per instance so every
        /// Register/Unregister call for this tile uses the same key.
        /// </summary>
        private readonly Guid playbackId = Guid.NewGuid();
        /// <summary>
        /// The recording the stream actually plays; newRecording below is the latest candidate and
        /// only becomes current in UpdateRecordingStream.
        /// </summary>
        private RecordingModel currentRecording;
        private RecordingModel newRecording;
        /// <summary>
        /// Gates camera registration in OnIsEnabled/OnIsDisabled and the quality-triggered
        /// reselection, so those paths do nothing before OnLoaded or after OnUnloaded.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Keeps RegisterCamera and UnregisterCamera paired; a repeated register or unregister only
        /// logs a warning and does not reach the service.
        /// </summary>
        private bool isRegistered;
        /// <summary>
        /// Guards both recording fields, because UpdateRecordingStream compares and reassigns them
        /// together while other members read currentRecording.
        /// </summary>
        private readonly ReaderWriterLock currentRecordingLock = new ReaderWriterLock();

        public PlaybackModuleViewModel(IRenderingClientSettings renderingClientSettings, IPlaybackService playbackService,
            ICustomizationClientSettings customizationClientSettings, ILiveViewUserSettings liveViewUserSettings) : base(
            customizationClientSettings)
        {
            this.renderingClientSettings = renderingClientSettings;
            this.playbackService = playbackService;
            this.liveViewUserSettings = liveViewUserSettings;
        }

        public override bool IsInitialized
        {
            get => Get<bool>();
            // Any assignment, true or false, restarts the stream when a recording exists;
            // RequestStartStream replaces the position with the tab's position from the service.
            set
            {
                Set(value);
                var recording = currentRecordingLock.Read(() => currentRecording);
                if (recording != null)
                {
                    RequestStartStream(new StartStreamEventArgs(recording, null, true, false,
                        playbackService.GetPlaybackRate(TabId), StreamController?.PtzState));
                }
            }
        }

        public override Telvonex.MediaEngine.Streaming.IStreamController StreamController
        {
            get => Get<Telvonex.MediaEngine.Streaming.IStreamController>();
            // Set(value) must stay last: the checks above read the getter, which still returns the
            // old controller, so its registration and handlers are removed before the new one is
            // stored.
            set
            {
                if (StreamController != null)
                {
                    playbackService.UnregisterStream(playbackId, TabId);

                    StreamController.MediaEnded -= OnMediaEnded;
                    StreamController.GraphError -= OnGraphError;
                }

                var recording = currentRecordingLock.Read(() => currentRecording);
                // The new controller is registered and hooked only while enabled with a current
                // recording; otherwise it is stored unregistered.
                if (value != null && IsEnabled && recording != null)
                {
                    playbackService.RegisterStream(playbackId, value, recording, CameraViewFrame.Camera, TabId);
                    value.MediaEnded += OnMediaEnded;
                    value.GraphError += OnGraphError;
                }

                Set(value);
            }
        }

        public override ViewFramePlayState PlayState
        {
            get => Get<ViewFramePlayState>();
            // Only Playing triggers a restart; any other state just stores the value.
            set
            {
                Set(value);
                var recording = currentRecordingLock.Read(() => currentRecording);
                if (value == ViewFramePlayState.Playing && recording != null)
                {
                    RequestStartStream(new StartStreamEventArgs(recording, null, true, false,
                        playbackService.GetPlaybackRate(TabId), StreamController?.PtzState));
                }
            }
        }

        public override bool IsSelected
        {
            get => Get<bool>();
            set
            {
                // The early return keeps the service from getting a second select or unselect for
                // the same value.
                if (value == IsSelected) return;

                SetIsSelected(value);

                if (!IsInContainer()) return;

                if (value) playbackService.SelectCamera(CameraViewFrame.Camera, TabId);
                else playbackService.UnselectCamera(CameraViewFrame.Camera, TabId);
            }
        }

        public override QualityLevel ForcedQualityLevel
        {
            get => Get<QualityLevel>();
            // A change re-runs recording choice from the service's current timeline so
            // GetBestRecording can use the new quality; it is skipped while unloaded or disabled.
            set
            {
                if (value == ForcedQualityLevel) return;

                Set(value);

                if (!isLoaded || !IsEnabled) return;

                OnCurrentRecordingChanged(this,
                    new AggregatedTimelineEventArgs(TabId,
                        new TimelineEventArgs(CameraViewFrame.Camera,
                            playbackService.GetCurrentRecordings(TabId, CameraViewFrame.Camera),
                            playbackService.GetCurrentEvents(TabId, CameraViewFrame.Camera))));
            }
        }

        public override QualityLevel QualityLevel
        {
            get => Get<QualityLevel>();
            set
            {
                if (value == QualityLevel) return;

                Set(value);

                // Changes are ignored when the new level is Unspecified or while
                // ForcedQualityLevel is set, since a forced level controls the choice then.
                if (!isLoaded || !IsEnabled || QualityLevel == QualityLevel.Unspecified ||
                    ForcedQualityLevel != QualityLevel.Unspecified) return;

                OnCurrentRecordingChanged(this,
                    new AggregatedTimelineEventArgs(TabId,
                        new TimelineEventArgs(CameraViewFrame.Camera,
                            playbackService.GetCurrentRecordings(TabId, CameraViewFrame.Camera),
                            playbackService.GetCurrentEvents(TabId, CameraViewFrame.Camera))));
            }
        }

        /// <summary>
        /// Equals "setting off or tile selected": with the setting off it is always true; with it
        /// on, only a selected tile allows PTZ movement.
        /// </summary>
        public bool EnablePtzMovement => (liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement && IsSelected)
                                         || !liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement;

        public override void OnIsEnabled()
        {
            // Camera registration here only runs after OnLoaded, which registers it otherwise; the
            // stream restart below runs regardless of isLoaded.
            base.OnIsEnabled();
            if (isLoaded)
            {
                TryRegisterCamera();
                if (IsSelected && IsInContainer())
                {
                    playbackService.SelectCamera(CameraViewFrame.Camera, TabId);
                }
            }

            var recording = currentRecordingLock.Read(() => currentRecording);
            if (recording != null)
            {
                // Unlike the other restarts, this one passes true as the fourth argument, the slot
                // UpdateRecordingStream fills from its updateSnapshot parameter.
                RequestStartStream(new StartStreamEventArgs(recording, null, true, true,
                    playbackService.GetPlaybackRate(TabId), StreamController?.PtzState));
            }
        }

        public override void OnIsDisabled()
        {
            // Camera unregistration only runs while loaded, but the stream is closed in any case.
            base.OnIsDisabled();

            if (isLoaded)
            {
                TryUnregisterCamera();
            }

            RequestCloseStream();
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // isLoaded is set before registering so later enable/disable and quality changes treat
            // the tile as loaded.
            isLoaded = true;
            TryRegisterCamera();
            playbackService.CurrentRecordingChanged += OnCurrentRecordingChanged;
            playbackService.CameraSelectionChanged += OnCameraSelectionChanged;
            playbackService.SpeedRatioChanged += OnSpeedRatioChanged;
            playbackService.PlayStarted += OnPlayStarted;
            liveViewUserSettings.PropertyChanged += LiveViewUserSettingsOnPropertyChanged;
            renderingClientSettings.PropertyChanged += RenderingClientSettingsOnPropertyChanged;

            if (IsSelected && IsInContainer())
            {
                playbackService.SelectCamera(CameraViewFrame.Camera, TabId);
            }

            // Pulls the current timeline at once, so the stream does not wait for the next
            // CurrentRecordingChanged event.
            RefreshCurrentRecording();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Removes both the active stream and any pending stream-starting registration, undoing
            // what HandleStartingStream and the StreamController setter added.
            isLoaded = false;
            liveViewUserSettings.PropertyChanged -= LiveViewUserSettingsOnPropertyChanged;
            renderingClientSettings.PropertyChanged -= RenderingClientSettingsOnPropertyChanged;
            TryUnregisterCamera();
            playbackService.UnregisterStream(playbackId, TabId);
            playbackService.UnregisterStreamStarting(playbackId, TabId);
            playbackService.CurrentRecordingChanged -= OnCurrentRecordingChanged;
            playbackService.CameraSelectionChanged -= OnCameraSelectionChanged;
            playbackService.SpeedRatioChanged -= OnSpeedRatioChanged;
            playbackService.PlayStarted -= OnPlayStarted;
        }

        public override void OnStreamFailedToStart()
        {
            // Clears the starting mark left by HandleStartingStream when the stream never came up.
            playbackService.UnregisterStreamStarting(playbackId, TabId);
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();

            // With this setting on, leaving the tab keeps the stream running.
            if (renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs)
            {
                return;
            }

            RequestCloseStream();
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            var recording = currentRecordingLock.Read(() => currentRecording);
            if (recording == null)
            {
                // Without a recording, fetching the timeline may pick one and start the stream
                // through UpdateRecordingStream.
                RefreshCurrentRecording();
                return;
            }

            // A controller whose graph is not Released is still alive, so no restart is needed.
            if (StreamController != null && StreamController.GraphState != Telvonex.MediaEngine.Streaming.Data.FilterGraphState.Released)
            {
                return;
            }

            // PTZ state is passed as null here, unlike the other starts, which pass the
            // controller's state.
            RequestStartStream(new StartStreamEventArgs(recording, null, true, false,
                playbackService.GetPlaybackRate(TabId), null)
            { IsSmooth = true });
        }

        /// <summary>
        /// When selecting with selection-before-PTZ enabled, the EnablePtzMovement notification is
        /// raised on a thread-pool task after 400 ms; in every other case it is raised at once.
        /// Task faults go to FailOnFaulted.
        /// </summary>
        public override void SetIsSelected(bool isSelected)
        {
            if (isSelected == IsSelected) return;

            Set(isSelected);

            if (isSelected && liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement)
            {
                Task.Run(async () =>
                    {
                        await Task.Delay(400);
                        OnPropertyChanged(new PropertyChangedEventArgs("EnablePtzMovement"));
                    })
                    .FailOnFaulted();
            }
            else
            {
                OnPropertyChanged(new PropertyChangedEventArgs("EnablePtzMovement"));
            }
        }

        protected override void RequestCloseStream()
        {
            // Unregistering and detaching MediaEnded happens only while enabled; the base close
            // always runs.
            if (IsEnabled)
            {
                playbackService.UnregisterStream(playbackId, TabId);

                if (StreamController != null)
                {
                    StreamController.MediaEnded -= OnMediaEnded;
                }
            }

            base.RequestCloseStream();
        }

        protected override void RequestStartStream(StartStreamEventArgs args)
        {
            // When a start is allowed, the tile is marked as starting and the caller's position is
            // overwritten with the tab's shared position from the service.
            if (CanStartStream)
            {
                HandleStartingStream();

                args.Position = playbackService.GetPosition(TabId);
            }

            base.RequestStartStream(args);
        }

        protected override void RequestChangeSpeedRatio(PlaybackRateEventArgs args)
        {
            // Same as RequestStartStream, but it also needs an existing controller before it marks
            // the start and overwrites the position.
            if (CanStartStream && StreamController != null)
            {
                HandleStartingStream();

                args.Position = playbackService.GetPosition(TabId);
            }

            base.RequestChangeSpeedRatio(args);
        }

        private void TryRegisterCamera()
        {
            if (isRegistered)
            {
                Log.Warn("Camera ({0}) is already registered to tab ({1})", CameraViewFrame.Camera, TabId);
                return;
            }
            // The flag is set before the service call, so a throwing call still counts as
            // registered.
            isRegistered = true;
            playbackService.RegisterCamera(CameraViewFrame.Camera, TabId);
        }

        private void TryUnregisterCamera()
        {
            if (!isRegistered)
            {
                Log.Warn("Camera ({0}) is already not registered to tab ({1})", CameraViewFrame.Camera, TabId);
                return;
            }
            isRegistered = false;
            playbackService.UnregisterCamera(CameraViewFrame.Camera, TabId);
        }

        /// <summary>
        /// Builds the same event the service raises, so the tab and camera filters in
        /// OnCurrentRecordingChanged apply unchanged.
        /// </summary>
        private void RefreshCurrentRecording()
        {
            OnCurrentRecordingChanged(this,
                new AggregatedTimelineEventArgs(TabId,
                    new TimelineEventArgs(CameraViewFrame.Camera,
                        playbackService.GetCurrentRecordings(TabId, CameraViewFrame.Camera),
                        playbackService.GetCurrentEvents(TabId, CameraViewFrame.Camera))));
        }

        private void HandleStartingStream()
        {
            // Order: mark the start first, then drop the old registration; the StreamController
            // setter registers the stream again.
            playbackService.RegisterStreamStarting(playbackId, TabId);

            playbackService.UnregisterStream(playbackId, TabId);

            if (StreamController != null)
            {
                StreamController.MediaEnded -= OnMediaEnded;
            }
        }

        private void UpdateRecordingStream(bool updateSnapshot = false)
        {
            RecordingModel recording;

            try
            {
                // Timeout -1 waits without limit for the writer lock.
                currentRecordingLock.AcquireWriterLock(-1);

                // An unchanged recording leaves the stream untouched; the self-assignment does
                // nothing.
                if (newRecording == currentRecording)
                {
                    currentRecording = newRecording;
                    return;
                }

                currentRecording = newRecording;
                recording = newRecording;
            }
            finally
            {
                currentRecordingLock.ReleaseWriterLock();
            }

            // The stream call runs after the lock is released: a recording starts a smooth stream,
            // and null closes it.
            if (recording != null)
            {
                RequestStartStream(new StartStreamEventArgs(recording, null, true, updateSnapshot,
                    playbackService.GetPlaybackRate(TabId), StreamController?.PtzState)
                { IsSmooth = true });
            }
            else
            {
                RequestCloseStream();
            }
        }

        private void SetNewRecording(RecordingModel ev)
        {
            currentRecordingLock.Write(() => { newRecording = ev; });
        }

        private void OnGraphError(object sender, Telvonex.MediaEngine.Streaming.Events.GraphErrorEventArgs e)
        {
            playbackService.UnregisterStream(playbackId, TabId);
        }

        private void OnPlayStarted(object sender, EventArgs<Guid> e)
        {
            var recording = currentRecordingLock.Read(() => currentRecording);
            // Ignored for other tabs, while disabled, without a recording, or when the graph is
            // Stopped or Idle; a null controller passes these checks, because a null GraphState
            // matches neither state.
            if (!IsEnabled || e.Data != TabId || recording == null || StreamController?.GraphState == Telvonex.MediaEngine.Streaming.Data.FilterGraphState.Stopped
                || StreamController?.GraphState == Telvonex.MediaEngine.Streaming.Data.FilterGraphState.Idle)
            {
                return;
            }

            RequestStartStream(new StartStreamEventArgs(recording, null, true, false,
                playbackService.GetPlaybackRate(TabId), StreamController?.PtzState)
            { IsSmooth = true });
        }

        private void OnCurrentRecordingChanged(object sender, AggregatedTimelineEventArgs e)
        {
            if (e.TabId != TabId || e.Camera != CameraViewFrame.Camera)
            {
                return;
            }

            // The choice depends on Events, not Recordings: with no events the recording becomes
            // null and UpdateRecordingStream closes the stream, even if recordings exist.
            if (e.Events.Any())
            {
                // GetBestRecording chooses among the recordings using the level from GetQuality().
                var recording = e.Recordings.ToList()
                    .GetBestRecording(GetQuality());

                SetNewRecording(recording);
            }
            else
            {
                SetNewRecording(null);
            }

            UpdateRecordingStream(true);
        }

        private void OnCameraSelectionChanged(object sender, CameraSelectionEventArgs e)
        {
            if (e.TabId != TabId)
            {
                return;
            }
            // An empty selection refreshes this tile's recording before its selection is cleared
            // below.
            if (!e.Cameras.Any())
            {
                RefreshCurrentRecording();
            }
            RequestSelection(e.Cameras.Contains(CameraViewFrame.Camera));
        }

        private void OnMediaEnded(object sender, Telvonex.MediaEngine.Streaming.Events.MediaEndedEventArgs e)
        {
            // Events from a controller other than the current one, or while disabled, are ignored.
            if (StreamController == null || StreamController != sender || !IsEnabled)
            {
                return;
            }

            // The snapshot is requested before the stream closes.
            RequestSnapshot();
            RequestCloseStream();
        }

        private void OnSpeedRatioChanged(object sender, SpeedRatioEventArgs e)
        {
            if (e.TabId != TabId)
            {
                return;
            }
            // The first argument is always true; only the ratio comes from the service event.
            RequestChangeSpeedRatio(new PlaybackRateEventArgs(true, e.Ratio));
        }

        private void LiveViewUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the selection-before-PTZ setting affects EnablePtzMovement, so other property
            // changes are ignored.
            if (e.PropertyName != nameof(ILiveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement)) return;

            OnPropertyChanged(new PropertyChangedEventArgs("EnablePtzMovement"));
        }

        private void RenderingClientSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Turning the keep-open setting off closes the stream at once, but only while this tab
            // is not navigated to.
            if (e.PropertyName == nameof(IRenderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs) &&
                !renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs && !IsNavigatedTo)
            {
                RequestCloseStream();
            }
        }
    }
}
