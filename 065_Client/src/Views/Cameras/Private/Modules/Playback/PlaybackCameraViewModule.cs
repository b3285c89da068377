/*
 * Connects one camera tile in a playback tab to a shared playback service. It registers the
 * camera, and its stream controller, with the service under this tab. It listens to the service's
 * recording, selection, speed and play-start events, ignoring any raised for other tabs, and
 * starts or closes the stream to match. Recording changes pass through two lock-guarded fields:
 * handlers stage a candidate in newRecording, and UpdateRecordingStream promotes it to
 * currentRecording. OnLoaded subscribes and registers, and OnUnloaded undoes both. Every stream
 * start first marks the stream as starting with the service and takes its position from the tab's
 * shared position.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.Extensions.System.Threading;
using Client.Common.UI;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Playback;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.UIHelpers;
using Client.Views.Navigation.Playback;
using Client.Views.Settings;
using WindowsClientApi.Streaming.MediaStreaming;

#endregion

namespace Client.Views.Cameras.Private.Modules.Playback
{
    using ViewFramePlayState = Client.Common.UI.Controls.Streaming.CameraStream.ViewFramePlayState;

    internal class PlaybackCameraViewModule : CameraStreamModuleBase, IPlaybackModule
    {
        private readonly IRenderingClientSettings renderingClientSettings;
        private readonly IPlaybackService playbackService;
        private readonly ILiveViewUserSettings liveViewUserSettings;

        /// <summary>
        /// Unique per module instance; together with TabId it keys this tile's stream registrations
        /// in the playback service.
        /// </summary>
        private readonly Guid playbackId = Guid.NewGuid();
        /// <summary>
        /// Guards both currentRecording and newRecording, so a staged recording and the recording
        /// in use are never read half-updated.
        /// </summary>
        private readonly ReaderWriterLock currentRecordingLock = new ReaderWriterLock();
        /// <summary>
        /// currentRecording is the recording the stream was last started or kept for. newRecording
        /// is the candidate staged by OnCurrentRecordingChanged until UpdateRecordingStream
        /// promotes it.
        /// </summary>
        private RecordingModel currentRecording;
        private RecordingModel newRecording;

        /// <summary>
        /// True whenever the selection-before-PTZ setting is off, and true with the setting on only
        /// while the tile is selected. For example, with the setting on and IsSelected false the
        /// result is false.
        /// </summary>
        public bool EnablePtzMovement => liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement && IsSelected ||
                                         !liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement;

        /// <summary>
        /// Called without a null check in the IsSelected setter, OnIsEnabled and OnLoaded, so it
        /// must be assigned before any of those run.
        /// </summary>
        public Func<bool> IsInContainer { get; set; }

        private bool isLoaded;
        /// <summary>
        /// Tracks whether RegisterCamera has been called, so each RegisterCamera is paired with
        /// exactly one UnregisterCamera.
        /// </summary>
        private bool isRegistered;

        public PlaybackCameraViewModule(IRenderingClientSettings renderingClientSettings,
            IPlaybackService playbackService, ILiveViewUserSettings liveViewUserSettings)
        {
            this.isRegistered = false;
            this.renderingClientSettings = renderingClientSettings;
            this.playbackService = playbackService;
            this.liveViewUserSettings = liveViewUserSettings;
        }

        public event EventHandler<EventArgs<bool>> SelectionRequested;
        public event EventHandler<EventArgs<IReadOnlyList<MenuItemViewModel>>> MenuItemsUpdated;

        public override bool IsInitialized
        {
            get => Get<bool>();
            set
            {
                Set(value);

                // Any assignment, true or false, restarts the stream for the current recording if
                // there is one.
                var _currentRecording = currentRecordingLock.Read(() => currentRecording);

                if (_currentRecording != null)
                {
                    RequestStartStream(new StartStreamEventArgs(_currentRecording, playbackRate: playbackService.GetPlaybackRate(TabId), ptzState: StreamController?.PtzState));
                }
            }
        }

        public override IStreamController StreamController
        {
            get => Get<IStreamController>();
            set
            {
                // Detaches the outgoing controller first, so its MediaEnded and GraphError no
                // longer reach this module and the service drops its stream entry.
                if (StreamController != null)
                {
                    playbackService.UnregisterStream(playbackId, TabId);
                    StreamController.MediaEnded -= OnMediaEnded;
                    StreamController.GraphError -= OnGraphError;
                }

                var _currentRecording = currentRecordingLock.Read(() => currentRecording);

                // A new controller is registered only when the module is enabled and has a
                // recording. Otherwise it is stored without service registration or event
                // handlers.
                if (value != null && IsEnabled && _currentRecording != null)
                {
                    playbackService.RegisterStream(playbackId, value, _currentRecording, CameraViewFrame.Camera, TabId);
                    value.MediaEnded += OnMediaEnded;
                    value.GraphError += OnGraphError;
                }

                Set(value);
            }
        }

        public override ViewFramePlayState PlayState
        {
            get => Get<ViewFramePlayState>();
            set
            {
                Set(value);

                var _currentRecording = currentRecordingLock.Read(() => currentRecording);

                if (value == ViewFramePlayState.Playing && _currentRecording != null)
                {
                    RequestStartStream(new StartStreamEventArgs(_currentRecording, playbackRate: playbackService.GetPlaybackRate(TabId), ptzState: StreamController?.PtzState));
                }
            }
        }

        public override bool IsSelected
        {
            get => Get<bool>();
            set
            {
                if (value == IsSelected)
                {
                    return;
                }

                SetIsSelected(value);

                // Local selection is always stored, but the shared service hears about it only
                // when the tile is inside a container.
                if (!IsInContainer())
                {
                    return;
                }

                if (value)
                {
                    playbackService.SelectCamera(CameraViewFrame.Camera, TabId);
                    return;
                }

                playbackService.UnselectCamera(CameraViewFrame.Camera, TabId);
            }
        }

        public override QualityLevel QualityLevel
        {
            get => Get<QualityLevel>();
            set
            {
                if (value == QualityLevel)
                {
                    return;
                }

                Set(value);

                // Before the first load, or while disabled, the new level is only stored.
                // Otherwise the best recording is chosen again against the new quality.
                if (!isLoaded || !IsEnabled)
                {
                    return;
                }

                RefreshCurrentRecording();
            }
        }

        public override void OnIsEnabled()
        {
            base.OnIsEnabled();

            // Camera registration and selection need the loaded state; OnLoaded performs them if
            // enabling comes first.
            if (isLoaded)
            {
                TryRegisterCamera();

                if (IsSelected && IsInContainer())
                {
                    playbackService.SelectCamera(CameraViewFrame.Camera, TabId);
                }
            }

            var _currentRecording = currentRecordingLock.Read(() => currentRecording);

            if (_currentRecording != null)
            {
                // Unlike the other start paths, enabling also asks for the snapshot to be updated.
                RequestStartStream(new StartStreamEventArgs(_currentRecording, updateSnapshot: true, playbackRate: playbackService.GetPlaybackRate(TabId),
                    ptzState: StreamController?.PtzState));
            }
        }

        public override void OnIsDisabled()
        {
            base.OnIsDisabled();

            if (isLoaded)
            {
                TryUnregisterCamera();
            }

            // Closing runs whether or not the module was loaded.
            RequestCloseStream();
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // isLoaded is set before registering so that later enable and quality changes see the
            // loaded state.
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

            // The service events report only changes, so the recording in effect at load time is
            // pulled explicitly.
            RefreshCurrentRecording();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            isLoaded = false;

            liveViewUserSettings.PropertyChanged -= LiveViewUserSettingsOnPropertyChanged;
            renderingClientSettings.PropertyChanged -= RenderingClientSettingsOnPropertyChanged;

            TryUnregisterCamera();
            // The stream and its starting mark are cleared here as well as the camera, leaving no
            // entries for this playbackId in the tab.
            playbackService.UnregisterStream(playbackId, TabId);
            playbackService.UnregisterStreamStarting(playbackId, TabId);

            playbackService.CurrentRecordingChanged -= OnCurrentRecordingChanged;
            playbackService.CameraSelectionChanged -= OnCameraSelectionChanged;
            playbackService.SpeedRatioChanged -= OnSpeedRatioChanged;
            playbackService.PlayStarted -= OnPlayStarted;
        }

        public override void OnStreamFailedToStart()
        {
            base.OnStreamFailedToStart();

            // Clears the starting mark set by HandleStartingStream, since no stream came up.
            playbackService.UnregisterStreamStarting(playbackId, TabId);
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();

            // When inactive tabs keep their streams, leaving the tab leaves the stream running.
            if (renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs)
            {
                return;
            }

            RequestCloseStream();
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            var _currentRecording = currentRecordingLock.Read(() => currentRecording);

            if (_currentRecording != null)
            {
                // A controller whose graph is past Uninitialized is already streaming, so no
                // restart is requested. The PTZ state is not carried into this start.
                if (StreamController != null && StreamController.GraphState != FilterGraphState.Uninitialized)
                {
                    return;
                }

                RequestStartStream(new StartStreamEventArgs(_currentRecording, playbackRate: playbackService.GetPlaybackRate(TabId),
                    ptzState: null)
                { IsSmooth = true });
                return;
            }

            // With no recording known yet, the recording is fetched from the service instead of
            // starting a stream.
            RefreshCurrentRecording();
        }

        public override void SetIsSelected(bool isSelected)
        {
            if (isSelected == IsSelected)
            {
                return;
            }

            Set(isSelected, nameof(IsSelected));

            // When PTZ requires selection, the EnablePtzMovement notification for a new selection
            // is delayed 400 ms on a background task. A deselection, or selection with the setting
            // off, notifies at once.
            if (isSelected && liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(400);

                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
                }).FailOnFaulted();
                return;
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
        }

        public override void RequestChangeSpeedRatio(PlaybackRateEventArgs args)
        {
            if (CanStartStream && StreamController != null)
            {
                // Mirrors RequestStartStream: the stream is marked as starting and the speed
                // change resumes from the tab's shared position.
                HandleStartingStream();
                args.Position = playbackService.GetPosition(TabId);
            }

            base.RequestChangeSpeedRatio(args);
        }

        protected override void RequestCloseStream()
        {
            // Service unregistration and detaching from MediaEnded happen only while enabled; the
            // base close always runs.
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
            // Only streams that can start are marked as starting and positioned; the base request
            // is forwarded either way.
            if (CanStartStream)
            {
                HandleStartingStream();
                args.Position = playbackService.GetPosition(TabId);
            }

            base.RequestStartStream(args);
        }

        protected void RequestSelection(bool isSelected)
        {
            // Disabled tiles never ask to change selection.
            if (!IsEnabled)
            {
                return;
            }

            SelectionRequested?.Invoke(this, new EventArgs<bool>(isSelected));
        }

        private void TryRegisterCamera()
        {
            if (isRegistered)
            {
                Log.Debug("Camera ({0}) is already registered to tab ({1})", CameraViewFrame.Camera, TabId);
                return;
            }

            isRegistered = true;
            playbackService.RegisterCamera(CameraViewFrame.Camera, TabId);
        }

        private void TryUnregisterCamera()
        {
            if (!isRegistered)
            {
                Log.Debug("Camera ({0}) is already not registered to tab ({1})", CameraViewFrame.Camera, TabId);
                return;
            }

            isRegistered = false;
            playbackService.UnregisterCamera(CameraViewFrame.Camera, TabId);
        }

        private void RefreshCurrentRecording()
        {
            Log.Debug("Refreshing current recording for {0}", CameraViewFrame);
            // Builds a change event from the service's current recordings, events and position for
            // this camera and tab, with forced reconnection off, and feeds it through the normal
            // handler.
            OnCurrentRecordingChanged(this, new AggregatedTimelineEventArgs(TabId, new TimelineEventArgs(CameraViewFrame.Camera, playbackService.GetCurrentRecordings(TabId, CameraViewFrame.Camera),
                playbackService.GetCurrentEvents(TabId, CameraViewFrame.Camera), playbackService.GetPosition(TabId)), false));
        }

        private void HandleStartingStream()
        {
            // The stream is marked as starting and its old registration is dropped, so the service
            // does not treat it as running while it restarts. MediaEnded is detached so a closing
            // stream cannot trigger a snapshot and close.
            playbackService.RegisterStreamStarting(playbackId, TabId);
            playbackService.UnregisterStream(playbackId, TabId);

            if (StreamController != null)
            {
                StreamController.MediaEnded -= OnMediaEnded;
            }
        }

        private void UpdateRecordingStream(bool updateSnapshot = false, bool forceReconnection = false)
        {
            RecordingModel ev;
            try
            {
                // The writer lock spans both the comparison and the assignment, so no staging can
                // slip in between them.
                currentRecordingLock.AcquireWriterLock(Timeout.Infinite);

                // Nothing changes when the staged recording equals the current one, unless
                // reconnection is forced and no controller exists. For example, with the same
                // recording, forceReconnection true and a null StreamController, the stream is
                // started again.
                if (newRecording == currentRecording && (!forceReconnection || StreamController != null))
                {
                    currentRecording = newRecording;
                    return;
                }

                currentRecording = newRecording;
                ev = newRecording;
            }
            finally
            {
                currentRecordingLock.ReleaseWriterLock();
            }

            // Starting or closing happens after the lock is released; RequestStartStream reads the
            // tab position and calls the service.
            if (ev != null)
            {
                RequestStartStream(new StartStreamEventArgs(ev, updateSnapshot: updateSnapshot, playbackRate: playbackService.GetPlaybackRate(TabId),
                    ptzState: StreamController?.PtzState)
                { IsSmooth = true });
                return;
            }

            // A null staged recording means nothing is recorded at the position, so the stream
            // closes.
            RequestCloseStream();
        }

        private void SetNewRecording(RecordingModel ev)
        {
            currentRecordingLock.Write(() => newRecording = ev);
        }

        private void OnGraphError(object sender, GraphErrorEventArgs e)
        {
            playbackService.UnregisterStream(playbackId, TabId);
        }

        private void OnPlayStarted(object sender, EventArgs<Guid> e)
        {
            var _currentRecording = currentRecordingLock.Read(() => currentRecording);
            // Ignores play starts for other tabs, starts while disabled or with no recording, and
            // starts when the graph is already playing or seeking.
            if (!IsEnabled || e.Data != TabId || _currentRecording == null || StreamController?.GraphState == FilterGraphState.Playing || StreamController?.GraphState == FilterGraphState.Seeking)
            {
                return;
            }

            RequestStartStream(new StartStreamEventArgs(_currentRecording, playbackRate: playbackService.GetPlaybackRate(TabId), ptzState: StreamController?.PtzState)
            { IsSmooth = true });
        }

        private void OnCurrentRecordingChanged(object sender, AggregatedTimelineEventArgs e)
        {
            if (e.TabId != TabId || e.Camera != CameraViewFrame.Camera)
            {
                return;
            }

            // With no events at the position, no recording is staged, so the stream closes.
            if (!e.Events.Any())
            {
                Log.Debug("0 events at {0} for {1}, setting next recording to null", e.TriggerPosition.LogFormat(), CameraViewFrame);
                SetNewRecording(null);
            }
            else
            {
                // A null result means events exist but no recording suits the quality; null is
                // still staged and the stream closes.
                var recording = RecordingHelper.GetBestRecording(e.Recordings.ToList(), GetQuality());

                if (recording == null)
                {
                    Log.Warn("{0} events, 0 recordings at {1} for {2}, setting next recording to null", e.Events.Count, e.TriggerPosition.LogFormat(), CameraViewFrame);
                }
                else
                {
                    Log.Debug("New current events and recordings available at {0} for {1}, setting next recording to {2}", e.TriggerPosition.LogFormat(), CameraViewFrame, recording);
                }

                SetNewRecording(recording);
            }

            // Passes the event's ForceReconnection through; the snapshot is always updated on a
            // recording change.
            UpdateRecordingStream(true, e.ForceReconnection);
        }

        private void OnCameraSelectionChanged(object sender, CameraSelectionEventArgs e)
        {
            if (e.TabId != TabId)
            {
                return;
            }

            // An empty selection for the tab also re-pulls this camera's recording before the
            // selection is updated.
            if (!e.Cameras.Any())
            {
                RefreshCurrentRecording();
            }

            // Each tile selects itself only if the service's list contains its camera.
            RequestSelection(e.Cameras.Contains(CameraViewFrame.Camera));
        }

        private void OnMediaEnded(object sender, MediaEndedEventArgs e)
        {
            // Events from a controller other than the current one, or arriving while disabled, are
            // ignored.
            if (StreamController == null || StreamController != sender || !IsEnabled)
            {
                return;
            }

            // A snapshot is requested before closing, so the tile keeps its last frame once the
            // recording ends.
            RequestSnapshot();
            RequestCloseStream();
        }

        private void OnSpeedRatioChanged(object sender, SpeedRatioEventArgs e)
        {
            if (e.TabId != TabId)
            {
                return;
            }

            // The service's ratio is applied through RequestChangeSpeedRatio, which repositions
            // the stream at the tab position.
            RequestChangeSpeedRatio(new PlaybackRateEventArgs(true, e.Ratio));
        }

        private void LiveViewUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ILiveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement))
            {
                return;
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
        }

        private void RenderingClientSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Turning off keep-open while this tab is not shown closes its stream at once; turning
            // it on does nothing here.
            if (e.PropertyName == nameof(IRenderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs) &&
                !renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs && !IsNavigatedTo)
            {
                RequestCloseStream();
            }
        }
    }
}
