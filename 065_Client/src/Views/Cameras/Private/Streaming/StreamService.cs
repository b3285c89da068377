/*
 * Runs one video view's live or recorded camera stream. An open builds a media source URI and a
 * decoder, renderer and jitter-buffer configuration from the session and the rendering settings,
 * asks the view to start the stream, and keeps the controller the view returns. Camera, device,
 * license, server, remote-desktop and settings events, along with the controller's state, error
 * and media-end events, either show a message and close the stream or call TryReconnect, which
 * reopens the saved session. Failed opens and fatal graph errors start a countdown handler, and
 * when it expires it also calls TryReconnect. Register must come before any open, and Unregister
 * detaches everything. A lock-guarded cancellation source lets each new open or close cancel the
 * one before it, and every stream start runs through a shared throttler.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.TelvonexTelemetryHelpers;
using Telvonex.Core.Contracts;
using Telvonex.Core.I18N;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Firmware.CalmeLixmunication.FirmwareHelpers;
using Telvonex.MediaEngine.Services.DisplayAdapter;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.TelvonexMedia.Graphs.ConfigurationData;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.LicenseHandling;
using Client.Common.MediaStreaming;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.Streaming;
using Client.Common.UI.Controls.TimeLine;
using Client.LiveView.Settings;
using Client.Properties;
using Client.Views.Cameras.Private.Modules;
using FillMode = Client.Common.RenderWindow.FillMode;
using RenderMode = Telvonex.MediaEngine.Streaming.Data.RenderMode;

namespace Client.Views.Cameras.Private.Streaming
{
    /// <summary>
    /// This is used to manage viewing of live and recorded camera streams
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
        Justification = "Done in unregister method")]
    internal class StreamService : IStreamService
    {
        /// <summary>
        /// HResult that, with the Operation error category, marks a stream that was stopped before
        /// it opened. StartStreamInternalAsync then returns false quietly instead of logging a
        /// failure.
        /// </summary>
        private const int OperationCanceledResult = 2;
        /// <summary>
        /// Compared with MediaStreamException.HResult. With the Graph category it leads to the
        /// missing-decoders message; with the VideoRenderer category it leads to the remote-desktop
        /// message. Neither case starts a retry.
        /// </summary>
        private const int RequiredDecoderNotAvailableResult = unchecked((int)0x80040154);
        /// <summary>
        /// With the VideoRenderer category this gives the same remote-desktop message as the
        /// previous constant.
        /// </summary>
        private const int VideoMixerRendererRotationNotSupportedResult = unchecked((int)0x80040273);
        /// <summary>
        /// With the Graph category this turns off audio rendering on the session and schedules a
        /// reconnect, so the next open tries video only.
        /// </summary>
        private const int AudioFormatNotSupportedResult = unchecked((int)0x80040256);

        private readonly IServerInformationService serverInformationService;
        private readonly ILicenseSubscriptionService licenseSubscriptionService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IRemoteDesktopService remoteDesktopService;
        private readonly IDisplayAdapterService displayAdapterService;
        private readonly IRenderingClientSettings renderingClientSettings;
        private readonly IMediaStreamUriService mediaStreamUriService;
        private readonly IMediaServerSessionService mediaServerSessionService;

        /// <summary>
        /// Controller from the last successful start. CloseStream clears it, but
        /// CloseStreamInternal only detaches its handlers, so the next start can still read its
        /// PtzState.
        /// </summary>
        private IStreamController currentStreamController;
        /// <summary>
        /// Second reference that TryReconnect reads the playback position from. OpenStreamAsync
        /// clears it so a fresh open cannot resume from an earlier stream's position; internal
        /// reopens keep it.
        /// </summary>
        private IStreamController reconnectStreamController;

        private IVideoView videoView;
        /// <summary>
        /// Owned by the latest open. Every open, close and Unregister cancels and disposes the
        /// previous one under ctsSyncLock. Null means that no open is pending or that the stream
        /// was closed.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Countdown handler that StartReconnectionTimer creates lazily and StopReconnectionTimer
        /// disposes; its TimerExpired calls TryReconnect.
        /// </summary>
        private ConnectionHandler connectionHandler;
        /// <summary>
        /// Session last opened. The camera and device handlers are attached to this session's
        /// objects, so whenever it is replaced or dropped those handlers must be moved or detached
        /// first.
        /// </summary>
        private StreamSession savedSession;
        /// <summary>
        /// Every stream start is queued through this throttler at TaskPriority.Normal.
        /// </summary>
        private readonly TaskThrottler startStreamThrottler = new TaskThrottler(1);

        /// <summary>
        /// Guards creation, start, stop and disposal of connectionHandler, since the countdown is
        /// started and stopped from open tasks, controller events and status events.
        /// </summary>
        private readonly object connectionHandlerSyncLock = new object();
        // ReSharper disable once InconsistentNaming
        private readonly object ctsSyncLock = new object();

        public StreamService(
            IServerInformationService serverInformationService,
            ILicenseSubscriptionService licenseSubscriptionService,
            ICameraCacheService cameraCacheService,
            IRemoteDesktopService remoteDesktopService,
            IDisplayAdapterService displayAdapterService,
            IRenderingClientSettings renderingClientSettings,
            IMediaStreamUriService mediaStreamUriService,
            IMediaServerSessionService mediaServerSessionService)
        {
            this.serverInformationService = serverInformationService;
            this.licenseSubscriptionService = licenseSubscriptionService;
            this.cameraCacheService = cameraCacheService;
            this.remoteDesktopService = remoteDesktopService;
            this.displayAdapterService = displayAdapterService;
            this.renderingClientSettings = renderingClientSettings;
            this.mediaStreamUriService = mediaStreamUriService;
            this.mediaServerSessionService = mediaServerSessionService;

            // When the remote desktop service restores, the stream is torn down completely and the
            // saved session is reopened; the session itself survives CloseStreamInternal.
            remoteDesktopService.RestoreAction = () =>
            {
                CloseStreamInternal();
                TryReconnect(this, EventArgs.Empty);
            };
        }

        public event EventHandler<MessageEventArgs> MessageChanged;

        public event EventHandler<EventArgs> StreamOpened;

        public event EventHandler<EventArgs> StreamClosed;

        public event EventHandler<EventArgs<bool>> BufferingChanged;

        /// <summary>
        /// Changes how reconnects work: in playback mode TryReconnect needs a position and
        /// recording, and it resumes from the last controller's position. The maintenance and
        /// network handlers ignore status changes in this mode.
        /// </summary>
        public bool IsPlaybackMode { get; set; }

        /// <summary>
        /// Must be called before opening, because OpenStreamInternalAsync returns false while
        /// videoView is null. It subscribes to the service-wide events; Unregister removes the same
        /// set.
        /// </summary>
        public void Register(IVideoView video)
        {
            videoView = video;

            remoteDesktopService.SubscribeToEvents();

            cameraCacheService.CameraDeleted += OnCameraDeleted;

            licenseSubscriptionService.LicenseStatusChanged += OnLicenseStatusChanged;

            licenseSubscriptionService.ServerAdded += OnServerAdded;
            licenseSubscriptionService.ServerRemoved += OnServerRemoved;

            renderingClientSettings.PropertyChanged += RenderingClientSettingsOnPropertyChanged;
        }

        /// <summary>
        /// Cancels any pending open first, then stops the countdown, clears the remote desktop
        /// controller, detaches the controller and the saved session's camera handlers, and removes
        /// the service-wide subscriptions.
        /// </summary>
        public void Unregister()
        {
            lock (ctsSyncLock)
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = null;
            }

            StopReconnectionTimer();

            remoteDesktopService.StreamController = null;

            UnregisterStreamController();

            // Only the handlers are removed; savedSession and the controller fields stay set.
            var activeSession = savedSession;
            if (activeSession != null)
            {
                activeSession.Camera.Device.MaintenanceStatusUpdated -= OnMaintenanceStatusUpdated;
                activeSession.Camera.Device.NetworkStatusUpdated -= NetworkStatusUpdated;
                activeSession.Camera.PropertyChanged -= CameraOnPropertyChanged;
            }

            // With the view gone, any open still running returns false at its initialization
            // check.
            videoView = null;

            remoteDesktopService.UnsubscribeToEvents();

            cameraCacheService.CameraDeleted -= OnCameraDeleted;

            licenseSubscriptionService.LicenseStatusChanged -= OnLicenseStatusChanged;

            licenseSubscriptionService.ServerAdded -= OnServerAdded;
            licenseSubscriptionService.ServerRemoved -= OnServerRemoved;

            renderingClientSettings.PropertyChanged -= RenderingClientSettingsOnPropertyChanged;
        }

        /// <summary>
        /// Public close. It drops the saved session and both controller references, so TryReconnect
        /// and the status handlers do nothing afterwards. CloseStreamInternal, by contrast, keeps
        /// the session for a later reconnect.
        /// </summary>
        public void CloseStream()
        {
            var activeSession = savedSession;
            // Cleared before the close runs, so any handler firing during the close finds no
            // session.
            savedSession = null;
            if (activeSession != null)
            {
                activeSession.Camera.Device.MaintenanceStatusUpdated -= OnMaintenanceStatusUpdated;
                activeSession.Camera.Device.NetworkStatusUpdated -= NetworkStatusUpdated;
                activeSession.Camera.PropertyChanged -= CameraOnPropertyChanged;
            }

            CloseStreamInternal();

            // Clearing both controllers means the next start has no PTZ state to carry over and no
            // position to resume from.
            currentStreamController = null;
            reconnectStreamController = null;
        }

        /// <summary>
        /// Volume arrives as a fraction and the controller takes a whole percentage. For example,
        /// 0.125 gives 12.5, which Math.Round rounds to even, giving 12. The session copy lets a
        /// reopened stream start at the same level.
        /// </summary>
        public void SetVolume(double volume)
        {
            if (savedSession != null)
            {
                savedSession.Volume = volume;
            }

            if (currentStreamController != null)
            {
                currentStreamController.Volume = (int)Math.Round(volume * 100);
            }
        }

        /// <summary>
        /// A change of rate, pause or position restarts the stream: the session is updated, closed
        /// with CloseStream and reopened as the same object. The call is ignored outside playback
        /// mode or when there is no camera.
        /// </summary>
        public void SetPlaybackRate(PlaybackRateEventArgs args)
        {
            var activeSession = savedSession;

            if (activeSession?.Camera == null)
            {
                return;
            }

            if (!IsPlaybackMode)
            {
                return;
            }

            activeSession.IsPaused = args.IsPaused;
            activeSession.PlaybackRate = args.PlaybackRate;
            // With no position given, playback resumes from where the current controller is, or,
            // without a controller, from the session's last position.
            activeSession.Position = args.Position ?? currentStreamController?.UtcPosition ?? activeSession.Position;

            // CloseStream clears savedSession. activeSession still holds the reference, so the
            // reopen below saves it again and reattaches its handlers.
            CloseStream();

            Log.Info("Reconnecting to camera: {0}-{1}, speed ratio {2}",
                     activeSession.Camera.Name,
                     activeSession.Camera.Device.Address,
                     args.PlaybackRate);

            // resetReconnectionHandler false leaves any running countdown alone; the returned task
            // is not awaited here.
            OpenStreamInternalAsync(activeSession, resetReconnectionHandler: false).FailOnFaulted();
        }

        public void SetIsMuted(bool muted)
        {
            if (savedSession != null)
            {
                savedSession.IsMuted = muted;
            }

            if (currentStreamController != null)
            {
                currentStreamController.IsMuted = muted;
            }
        }

        /// <summary>
        /// Public entry for a new open. It cancels the pending open and clears
        /// reconnectStreamController so TryReconnect cannot take a playback position from a
        /// previous stream. The result is true only when a controller was registered.
        /// </summary>
        public Task<bool> OpenStreamAsync(StreamSession session, bool resetReconnectionHandler = true)
        {
            lock (ctsSyncLock)
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = null;
            }

            // Internal reopens skip this, so the controller position stays available to them.
            reconnectStreamController = null;

            return OpenStreamInternalAsync(session, resetReconnectionHandler);
        }

        /// <summary>
        /// Shared by public opens, reconnects and rate changes. It replaces cts to cancel the
        /// previous open. Then, on a thread-pool task, it checks the view, shows a connecting or
        /// buffering message, moves the camera handlers to this session, checks access, gets the
        /// media server session and starts the stream through the throttler. Any refusal,
        /// cancellation or handled failure returns false.
        /// </summary>
        private Task<bool> OpenStreamInternalAsync(StreamSession session, bool resetReconnectionHandler = true)
        {
            session.RequiresNotNull();

            CancellationToken ct;

            lock (ctsSyncLock)
            {
                cts?.Cancel();
                cts?.Dispose();
                // The token captured here belongs to this open alone. A later open or close
                // cancels it, and the steps below check it.
                cts = new CancellationTokenSource();
                ct = cts.Token;
            }

            // Passing ct to Task.Run means a cancel before the task starts gives a cancelled task
            // instead of running the body.
            return Task.Run(
                async () =>
                {
                    // With an uninitialized view nothing is shown and the session is not saved.
                    if (videoView?.IsInitialized != true)
                    {
                        Log.Debug("Has not been initialized: {0}-{1}", session.Camera.Name, session.Camera.Device.Address);
                        return false;
                    }

                    // RecordingModel null means live view, which gets the connecting text;
                    // playback gets the buffering text.
                    MessageChanged?.Invoke(
                        this,
                        session.RecordingModel == null
                            ? new MessageEventArgs(Resources.Connecting, isStreamMessage: false)
                            : new MessageEventArgs(Resources.Stream_AudioVideo_Buffering, isStreamMessage: false));

                    // External opens stop any countdown. Reconnect paths pass false and leave it
                    // running.
                    if (resetReconnectionHandler)
                    {
                        StopReconnectionTimer();
                    }

                    // Detaching before attaching keeps one subscription per handler, including
                    // when the same session is reopened, as SetPlaybackRate and TryReconnect do.
                    var previousSession = savedSession;
                    if (previousSession != null)
                    {
                        previousSession.Camera.Device.MaintenanceStatusUpdated -= OnMaintenanceStatusUpdated;
                        previousSession.Camera.Device.NetworkStatusUpdated -= NetworkStatusUpdated;
                        previousSession.Camera.PropertyChanged -= CameraOnPropertyChanged;
                    }

                    // The session is saved and watched before the access check, so a refused
                    // camera can still be reconnected later by its status or property events.
                    savedSession = session;
                    session.Camera.Device.MaintenanceStatusUpdated += OnMaintenanceStatusUpdated;
                    session.Camera.Device.NetworkStatusUpdated += NetworkStatusUpdated;
                    session.Camera.PropertyChanged += CameraOnPropertyChanged;

                    // On refusal VerifyAccessCamera has already shown the reason and stopped the
                    // countdown.
                    if (!VerifyAccessCamera(session.Camera, session))
                    {
                        return false;
                    }

                    return await Log.Context(async () =>
                    {
                        Log.Info("Starting stream: {0}-{1}", session.Camera.Name, session.Camera.Device.Address);

                        // Without a media server session for the camera's server no URI can be
                        // built; the open returns false with no message.
                        if (!mediaServerSessionService.TryGetMediaServerSessionEntity(
                            session.Camera.ServerId,
                            out MediaServerSessionEntity mediaServerSessionEntity))
                        {
                            return false;
                        }

                        try
                        {
                            // Checked before queuing and again when the throttler runs the work,
                            // because the open may be superseded while it waits.
                            ct.ThrowIfCancellationRequested();

                            return await startStreamThrottler.Run(() =>
                            {
                                ct.ThrowIfCancellationRequested();

                                Parameter.Requires(session.Camera.Id.HasValue);

                                Uri source;
                                // Live view builds the URI from the session's quality level and
                                // audio flag. Playback takes its quality from the recording,
                                // always requests audio, and needs a position.
                                if (session.RecordingModel == null)
                                {
                                    source = mediaStreamUriService.GetSourceFilterLiveViewUri(
                                        session.Camera.ServerId,
                                        session.Camera.Id.Value,
                                        session.QualityLevel,
                                        session.RenderAudio,
                                        mediaServerSessionEntity);
                                }
                                else
                                {
                                    Parameter.Requires(session.Position.HasValue);

                                    source = mediaStreamUriService.GetSourceFilterPlaybackUri(
                                        new PlaybackRequest(
                                            session.Camera.ServerId,
                                            session.Camera.Id.Value,
                                            session.RecordingModel.QualityLevel.ConvertToRequestedQualityLevel(),
                                            streamAudio: true,
                                            mediaServerSessionEntity));
                                }

                                // The throttler's result is the task returned by
                                // StartStreamInternalAsync.
                                return StartStreamInternalAsync(source.AbsoluteUri, session, ct);
                            },
                                                                        TaskPriority.Normal);
                        }
                        catch (OperationCanceledException)
                        {
                            // A newer open owns the handlers once it has started.
                            bool newerOpenStarted;
                            // cts is set to null by CloseStreamInternal and Unregister. When it is
                            // null here, this session's camera handlers are removed; when it is
                            // set, they stay.
                            lock (ctsSyncLock)
                            {
                                newerOpenStarted = cts != null;
                            }

                            if (!newerOpenStarted)
                            {
                                session.Camera.Device.MaintenanceStatusUpdated -= OnMaintenanceStatusUpdated;
                                session.Camera.Device.NetworkStatusUpdated -= NetworkStatusUpdated;
                                session.Camera.PropertyChanged -= CameraOnPropertyChanged;
                            }
                        }
                        catch (Exception ex) when (ex.IsNotFatal())
                        {
                            // Any other non-fatal failure is logged and reported as false, with no
                            // message and no countdown.
                            Log.Warn(ex);
                        }

                        return false;
                    });
                },
                ct);
        }

        /// <summary>
        /// Reacts to changes on the saved session's camera. Enable and disable matter only for live
        /// view, while removal and loss of access are shown for both modes. Loss of access shows a
        /// message but leaves the stream running.
        /// </summary>
        private void CameraOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CameraModel.IsEnabled):
                    // Playback sessions ignore enable changes.
                    if (savedSession?.Camera == null || savedSession?.RecordingModel != null)
                    {
                        return;
                    }

                    if (savedSession.Camera.IsEnabled)
                    {
                        // Re-enabling reopens the saved session. Disabling closes the stream but
                        // keeps the session, so a later re-enable can reconnect.
                        TryReconnect(this, EventArgs.Empty);
                    }
                    else
                    {
                        MessageChanged?.Invoke(
                            this,
                            new MessageEventArgs(Resources.CameraVideoControl_Disabled, isStreamMessage: true));

                        CloseStreamInternal();
                    }
                    break;
                case nameof(CameraModel.IsRemoved):
                    if (savedSession?.Camera == null || !savedSession.Camera.IsRemoved)
                    {
                        return;
                    }

                    MessageChanged?.Invoke(this,
                                           new MessageEventArgs(Resources.CameraVideoControl_Removed,
                                                                isStreamMessage: true));

                    // The session is kept, so only the message changes unless some other event
                    // reconnects.
                    CloseStreamInternal();
                    break;
                case nameof(CameraModel.HasNoAccess):
                    if (savedSession?.Camera == null || !savedSession.Camera.HasNoAccess)
                    {
                        return;
                    }

                    MessageChanged?.Invoke(this,
                                           new MessageEventArgs(Resources.CameraVideoControl_NoAccess,
                                                                isStreamMessage: true));
                    break;
            }
        }

        // ReSharper disable once UnusedParameter.Local
        private async Task<bool> StartStreamInternalAsync(string source, StreamSession session, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            Log.Debug("Starting Stream {0}-{1}", session.Camera.Name, session.Camera.Device.Address);

            // Uses the display adapter selected at this moment. Changing that setting triggers a
            // reconnect, so the next start picks up the new adapter.
            var displayAdapter = new DisplayAdapterInformation(displayAdapterService.SelectedDisplayAdapter.DeviceId,
                                                               displayAdapterService.SelectedDisplayAdapter
                                                                                    .DeviceIndex,
                                                               displayAdapterService.SelectedDisplayAdapter
                                                                                    .Description);

            var hardwareDecodingMode =
                renderingClientSettings.HardwareDecodingMode.ToMediaEngineHardwareDecoding();

            var decoder = new DecoderConfiguration(displayAdapter,
                                                   GetH264QualityMode(),
                                                   hardwareDecodingMode,
                                                   renderingClientSettings.HardwareDecoderPixelRateLimit,
                                                   videoMixerRendererEnabled: false);

            // Digital PTZ state is carried over from the previous controller so a reconnect keeps
            // the same digital PTZ view. It is null on the first open or after CloseStream.
            var ptzState = currentStreamController?.PtzState;

            var renderer = new RendererConfiguration(
                session.FillMode,
                GetRenderMode(),
                background: null,
                digitalPtzState: ptzState?.DigitalPtzState);

            // Cameras with live mechanical PTZ use the PTZ jitter buffer duration and the rest use
            // the normal one. Audio has its own duration either way.
            bool isJbUsed = session.Camera.IsLiveViewMechanicalPtzUsed;

            var duration = isJbUsed ? renderingClientSettings.JitterBufferDurationPtz : renderingClientSettings.JitterBufferDuration; 
            var sourceFilterConfig = new SourceFilterConfiguration(
                source,
                duration,
                renderingClientSettings.JitterBufferDurationAudio);

            // Audio at playback needs a rate within 0.01 of 1. For example, rate 1.005 keeps audio
            // because the difference is 0.005, while 2.0 or 0.5 turns it off.
            bool isPlaying = session.RenderAudio;

            if (session.RecordingModel != null)
            {
                //Don't enable audio for playback unless playing at 1x
                isPlaying = isPlaying && Math.Abs(session.PlaybackRate - 1.0) < 0.01;
            }

            // The session's position and rate are passed for live view too; the recording check
            // above only affects the audio flag.
            var streamConfiguration = new StreamConfiguration(
                    streamAudio: isPlaying,
                    audioSynchronizationAdjustment: TimeSpan.Zero,
                    sourceFilterConfig,
                    decoder,
                    StreamServiceHelper.GetVideoTransformConfiguration(session),
                    renderer,
                    session.Camera.Name,
                    session.Position,
                    session.PlaybackRate);

            try
            {
                //This check is non-critical, but can cause exceptions in  the stream below. This is (almost) just for unit
                //tests where videoView may have been cleared.
                if (videoView?.IsInitialized != true)
                {
                    return false;
                }

                // Volume is converted to a percentage the same way SetVolume does. A null
                // controller is reported as false without a countdown.
                var streamController = await videoView?.StartStreamAsync(streamConfiguration,
                                                        ct,
                                                        session.IsPaused,
                                                        originalConfigurationApplied: true,
                                                        (int)Math.Round(session.Volume * 100),
                                                        session.IsMuted);

                if (streamController == null)
                {
                    return false;
                }

                // Registration also replays the controller's current state through OnStateChanged,
                // so StreamOpened may fire from here.
                RegisterStreamController(streamController);

                // The remote desktop service receives the same controller, and every close path
                // clears it again.
                remoteDesktopService.StreamController = streamController;

                return true;
            }
            catch (OperationCanceledException) { }
            catch (CommunicationException ex)
            {
                Log.Warn("CommunicationException occurred while opening a live stream: {0}-{1}: {2}",
                         session.Camera.Name,
                         session.Camera.Device.Address,
                         ex);

                // Communication failures are left to the countdown, which calls TryReconnect when
                // it expires.
                StartReconnectionTimer();
            }
            catch (MediaStreamException mex)
            {
                // A cancelled token, or the Operation category with OperationCanceledResult, means
                // the open was superseded or closed. There is no retry and no message.
                if (ct.IsCancellationRequested ||
                    (mex.Category == MediaStreamErrorCategory.Operation && mex.HResult == OperationCanceledResult))
                {
                    Log.Info("The streaming was stopped/closed/finished before it was opened: {0}-{1}",
                             session.Camera.Name,
                             session.Camera.Device.Address);
                    return false;
                }

                Log.Warn("Failed to open video source: {0}-{1}: {2}.",
                         session.Camera.Name,
                         session.Camera.Device.Address,
                         mex);

                // The two cases here show a message and do not start the countdown, so the view
                // stays closed until some event reconnects it.
                if (mex.Category == MediaStreamErrorCategory.Graph &&
                    mex.HResult == RequiredDecoderNotAvailableResult)
                {
                    Log.Error("Decoders are missing: {0}-{1}",
                              session.Camera.Name,
                              session.Camera.Device.Address);

                    MessageChanged?.Invoke(
                        this,
                        new MessageEventArgs(Resources.CameraVideoControl_MissingDecoders, isStreamMessage: true));
                }
                else if (mex.Category == MediaStreamErrorCategory.VideoRenderer &&
                         (mex.HResult == RequiredDecoderNotAvailableResult || mex.HResult == VideoMixerRendererRotationNotSupportedResult))
                {
                    Log.Error("VMR not available, assuming insufficient driver capabilities: {0}-{1}",
                              session.Camera.Name,
                              session.Camera.Device.Address);

                    MessageChanged?.Invoke(
                        this,
                        new MessageEventArgs(Resources.CameraVideoControl_RemoteDesktop, isStreamMessage: true));
                }
                else if (mex.Category == MediaStreamErrorCategory.Graph &&
                        mex.HResult == AudioFormatNotSupportedResult)
                {
                    // Audio is turned off on the session itself, so the reconnect started next
                    // opens without audio, and later opens of this session stay silent too.
                    session.RenderAudio = false;

                    StartReconnectionTimer();
                }
                else
                {
                    // Any other media error is retried through the countdown.
                    StartReconnectionTimer();
                }
            }

            catch (Exception e)
            {
                // Unknown exceptions after a cancel are dropped. Otherwise they are logged and
                // rethrown, which faults the open task.
                if (ct.IsCancellationRequested)
                {
                    return false;
                }

                Log.Warn("{0}-{1}: {2}",
                         session.Camera.Name,
                         session.Camera.Device.Address,
                         e);

                throw;
            }

            // Reached after a caught cancellation, a communication error or a handled media error.
            return false;
        }

        /// <summary>
        /// Detaches the handlers from the previous controller before attaching to the new one, so
        /// events from a replaced stream no longer reach this service. Both controller fields then
        /// point at the new controller.
        /// </summary>
        private void RegisterStreamController(IStreamController streamController)
        {
            UnregisterStreamController();

            if (streamController != null)
            {
                streamController.StateChanged += OnStateChanged;
                streamController.SourceFilterReconnectionFailed += OnSourceFilterReconnectionFailed;
                streamController.DeviceReinitializationFailed += OnDeviceReinitializationFailed;
                streamController.MediaEnded += OnMediaEnded;
                streamController.GraphError += OnGraphError;
                streamController.BufferingChanged += OnBufferingChanged;

                currentStreamController = streamController;
                reconnectStreamController = streamController;
                // Passes the controller's present state through OnStateChanged, so listeners learn
                // the state it is already in.
                OnStateChanged(streamController, new GraphStateChangedEventArgs(streamController.SurfaceId, streamController.GraphState));
            }
        }

        /// <summary>
        /// Removes the handlers but leaves currentStreamController set; only CloseStream clears it.
        /// </summary>
        private void UnregisterStreamController()
        {
            var stream = currentStreamController;

            if (stream != null)
            {
                stream.StateChanged -= OnStateChanged;
                stream.SourceFilterReconnectionFailed -= OnSourceFilterReconnectionFailed;
                stream.DeviceReinitializationFailed -= OnDeviceReinitializationFailed;
                stream.MediaEnded -= OnMediaEnded;
                stream.GraphError -= OnGraphError;
                stream.BufferingChanged -= OnBufferingChanged;
            }
        }

        /// <summary>
        /// The frame-dropping setting becomes the decoder's H.264 quality mode; it is read only at
        /// stream start.
        /// </summary>
        private H264QualityMode GetH264QualityMode()
        {
            return renderingClientSettings.AllowFrameDropping
                       ? H264QualityMode.AllowFrameDropping
                       : H264QualityMode.ForceNoFrameDropping;
        }

        /// <summary>
        /// Maps the client render mode setting to the media engine's: None becomes None,
        /// EnhancedVideoRenderer becomes Frame, and every other value becomes Widescreen.
        /// </summary>
        private RenderMode GetRenderMode()
        {
            switch (renderingClientSettings.RenderMode)
            {
                case LiveView.Settings.RenderMode.None:
                    return RenderMode.None;

                case LiveView.Settings.RenderMode.EnhancedVideoRenderer:
                    return RenderMode.Frame;

                default:
                    return RenderMode.Widescreen;
            }
        }

        /// <summary>
        /// Reuses the existing handler and calls Start on it again. Only creation subscribes, so
        /// repeated calls never double the SecondElapsed or TimerExpired handlers.
        /// </summary>
        private void StartReconnectionTimer()
        {
            lock (connectionHandlerSyncLock)
            {
                Log.Info("Starting reconnection timer: {0}-{1}",
                         savedSession?.Camera?.Name,
                         savedSession?.Camera?.Device.Address);

                if (connectionHandler == null)
                {
                    connectionHandler = new ConnectionHandler();
                    connectionHandler.SecondElapsed += CountdownSecondElapsed;
                    connectionHandler.TimerExpired += TryReconnect;
                }

                connectionHandler.Start();
            }
        }

        /// <summary>
        /// Stops, unsubscribes and disposes the handler, so the next StartReconnectionTimer builds
        /// a fresh one. Does nothing when no handler exists.
        /// </summary>
        private void StopReconnectionTimer()
        {
            lock (connectionHandlerSyncLock)
            {
                if (connectionHandler == null)
                {
                    return;
                }

                Log.Info("Stopping reconnection timer: {0}-{1}",
                         savedSession?.Camera?.Name,
                         savedSession?.Camera?.Device.Address);

                connectionHandler.Stop();
                connectionHandler.SecondElapsed -= CountdownSecondElapsed;
                connectionHandler.TimerExpired -= TryReconnect;
                connectionHandler.Dispose();
                connectionHandler = null;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and only the first problem is reported: placeholder, no
        /// access, removed, server not connected, live device disconnected, license, then the
        /// helper's own checks. A blank message means access is allowed. Any refusal stops the
        /// countdown, so the timer does not retry a camera that cannot be shown.
        /// </summary>
        private bool VerifyAccessCamera(CameraModel camera, StreamSession session)
        {
            string displayMessage;
            if (camera.IsPlaceholder)
            {
                displayMessage = Resources.CameraVideoControl_Inaccessible;
            }
            else if (camera.HasNoAccess)
            {
                displayMessage = Resources.CameraVideoControl_NoAccess;
            }
            else if (camera.IsRemoved)
            {
                displayMessage = Resources.CameraVideoControl_Removed;
            }
            else if (!serverInformationService.IsConnected(session.Camera.ServerId))
            {
                displayMessage = Resources.CameraVideoControl_MissingServer;
            }
            else if (session.RecordingModel == null && camera.Device.NetworkStatus == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Network_Disconnected)
            {
                displayMessage = Resources.CameraVideoControl_Disconnected;
            }
            else if (!licenseSubscriptionService.IsDeviceNotLicensed(camera.Device.MacAddress, camera.ServerId))
            {
                displayMessage = StreamServiceHelper.VerifyAccessCamera(camera, session);
            }
            else
            {
                displayMessage = Resources.CameraVideoControl_NotLicensed;
            }

            if (string.IsNullOrWhiteSpace(displayMessage))
            {
                return true;
            }

            // Stopping here also cancels a countdown that started this very open through
            // TryReconnect.
            StopReconnectionTimer();

            MessageChanged?.Invoke(
                this,
                new MessageEventArgs(displayMessage, isStreamMessage: true));

            return false;
        }

        /// <summary>
        /// Closes the view's stream but keeps savedSession, so TryReconnect and the status handlers
        /// can reopen it. It stores the view's stream configuration first, raises StreamClosed,
        /// cancels any pending open, stops the countdown, detaches the controller, and closes the
        /// view's stream last.
        /// </summary>
        private void CloseStreamInternal()
        {
            videoView?.StoreStreamConfiguration();

            StreamClosed?.Invoke(this, EventArgs.Empty);

            // A cancelled open that then finds cts null removes its session's camera handlers.
            lock (ctsSyncLock)
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = null;
            }

            StopReconnectionTimer();

            remoteDesktopService.StreamController = null;

            UnregisterStreamController();

            // The view is closed after the controller handlers are removed, so its final state
            // change does not reach OnStateChanged.
            videoView?.CloseStream();
        }

        // ReSharper disable once UnusedParameter.Local
        private void TryReconnect(object sender, EventArgs e)
        {
            var session = savedSession;

            // Intentionally don't Reconnection if TL view has no valid recording/position
            // When MediaEnded is invoked ex. just after view has been stopped/paused, we shouldn't Reconnection
            if (session?.Camera == null || (IsPlaybackMode && (session.Position == null || session.RecordingModel == null)))
            {
                return;
            }

            Log.Info("Trying to reconnect: {0}-{1}",
                     session.Camera.Name,
                     session.Camera.Device.Address);

            // reconnectStreamController survives CloseStreamInternal, so the position of the
            // stream that just ended can still be read.
            var streamController = reconnectStreamController;

            if (IsPlaybackMode && streamController != null)
            {
                // Reset the latest saved position for the current session to the continued position
                session.Position = streamController.UtcPosition;
            }

            // Cancels any open still pending, because OpenStreamInternalAsync replaces cts.
            OpenStreamInternalAsync(session, resetReconnectionHandler: false).FailOnFaulted();
        }

        // ReSharper disable once UnusedParameter.Local
        private void OnSourceFilterReconnectionFailed(object sender, EventArgs e)
        {
            if (!remoteDesktopService.IsConnectedToSession)
            {
                return;
            }

            Log.Info("Source filter reconnection failed: {0}-{1}",
                     savedSession?.Camera?.Name,
                     savedSession?.Camera?.Device.Address);

            TryReconnect(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every display device reinitialization failure reopens the stream.
        /// </summary>
        private void OnDeviceReinitializationFailed(object sender, EventArgs eventArgs)
        {
            Log.Info("Display device reinitialization failure: {0}-{1}",
                     savedSession?.Camera?.Name,
                     savedSession?.Camera?.Device.Address);

            TryReconnect(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ignores ends from a controller whose surface is not the view's current one. In playback
        /// the view's controller is closed. In live view the countdown starts and StreamClosed is
        /// raised, and the expiry reconnects.
        /// </summary>
        private void OnMediaEnded(object sender, MediaEndedEventArgs e)
        {
            if (e.RenderSurfaceId != videoView?.StreamController?.SurfaceId)
            {
                Log.Debug("Media ended from wrong stream, ignore: {0}-{1}",
                          savedSession?.Camera?.Name,
                          savedSession?.Camera?.Device?.Address);
                return;
            }

            Log.Info("Media Ended: {0}-{1}",
                     savedSession?.Camera?.Name,
                     savedSession?.Camera?.Device?.Address);

            videoView?.StoreStreamConfiguration();

            if (IsPlaybackMode)
            {
                // let the clip finish the last frame, ending the stream (performed async in controller)
                videoView?.StreamController?.Close();
            }
            else
            {
                StartReconnectionTimer();
                StreamClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only Complete, ERRORABORT and ERRORABORTEX count as fatal; other codes are only logged.
        /// A fatal error starts the countdown and raises StreamClosed, and in playback it stores
        /// the view's configuration first.
        /// </summary>
        private void OnGraphError(object sender, GraphErrorEventArgs e)
        {
            Log.Warn("GraphError in StreamController, EventCode: {0}, ErrorCode: {1}",
                     e.EventCode,
                     e.ErrorCode);

            var isFatal = e.EventCode == GraphEventCode.Complete ||
                          e.EventCode == GraphEventCode.ERRORABORT ||
                          e.EventCode == GraphEventCode.ERRORABORTEX;

            if (!isFatal)
            {
                return;
            }

            if (savedSession?.RecordingModel != null)
            {
                videoView?.StoreStreamConfiguration();
            }

            StartReconnectionTimer();

            StreamClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Turns graph states into StreamOpened and StreamClosed for the current surface only.
        /// Paused and Running both count as open and set the session's IsPaused, so a reopen keeps
        /// the paused state. Pending and NoDevice are ignored, and any other state throws.
        /// </summary>
        private void OnStateChanged(object sender, GraphStateChangedEventArgs e)
        {
            // State changes are ignored until the view is initialized and holds a controller.
            if (videoView?.IsInitialized != true || videoView?.StreamController == null)
            {
                return;
            }

            if (e.RenderSurfaceId != videoView?.StreamController?.SurfaceId)
            {
                Log.Debug("Video state from wrong stream, ignore: {0}-{1}",
                          savedSession?.Camera?.Name,
                          savedSession?.Camera?.Device?.Address);
                return;
            }

            Log.Info("State Changed to {0}: {1}-{2}",
                     e.State,
                     savedSession?.Camera?.Name,
                     savedSession?.Camera?.Device.Address);

            switch (e.State)
            {
                case FilterGraphState.Stopped:
                    videoView?.StoreStreamConfiguration();
                    StreamClosed?.Invoke(this, EventArgs.Empty);
                    break;

                case FilterGraphState.Paused:
                case FilterGraphState.Running:

                    var activeSession = savedSession;
                    if (activeSession != null)
                    {
                        activeSession.IsPaused = e.State == FilterGraphState.Paused;
                    }

                    StreamOpened?.Invoke(this, EventArgs.Empty);
                    break;

                case FilterGraphState.Pending: // Ignore device states
                case FilterGraphState.NoDevice:
                    break;

                default:
                    // Any state outside the listed ones throws from the event callback.
                    throw new ArgumentOutOfRangeException(nameof(e));
            }
        }

        /// <summary>
        /// Countdown tick. The seconds left are the format argument, and live view and playback use
        /// different texts.
        /// </summary>
        private void CountdownSecondElapsed(object sender, SecondExpiredEventArgs e)
        {
            var reconnectingMessage = savedSession?.RecordingModel == null
                                          ? Resources.CameraVideoControl_Reconnecting
                                          : Resources.StreamService_ReconnectingToStream;

            MessageChanged?.Invoke(this, new MessageEventArgs(reconnectingMessage.FormatUI(e.SecondsLeft), isStreamMessage: false));
        }

        /// <summary>
        /// Only shows a message and does not close the stream. The text depends on whether the
        /// camera's server is still connected.
        /// </summary>
        private void OnCameraDeleted(object sender, CamerasDeletedEventArgs e)
        {
            var activeSession = savedSession;

            if (activeSession?.Camera != null && e.Cameras.Contains(activeSession.Camera))
            {
                MessageChanged?.Invoke(
                                this,
                                serverInformationService.IsConnected(activeSession.Camera.ServerId) ?
                                    new MessageEventArgs(
                                        Resources.CameraVideoControl_Removed,
                                        isStreamMessage: true) :
                                    new MessageEventArgs(
                                        Resources.CameraVideoControl_MissingServer,
                                        isStreamMessage: true));
            }
        }

        /// <summary>
        /// Acts only when the removed server hosts the saved camera and a stream is running. The
        /// session is kept, so OnServerAdded can reconnect it later.
        /// </summary>
        private void OnServerRemoved(object sender, EventArgs<ServerId> e)
        {
            var activeSession = savedSession;

            if (activeSession == null ||
                activeSession.Camera.ServerId != e.Data ||
                videoView?.IsInitialized != true ||
                videoView?.StreamController == null)
            {
                return;
            }

            MessageChanged?.Invoke(
                this,
                new MessageEventArgs(
                    Resources.CameraVideoControl_MissingServer,
                    isStreamMessage: true));

            CloseStreamInternal();
        }

        /// <summary>
        /// Buffering is forwarded only for playback sessions.
        /// </summary>
        private void OnBufferingChanged(object sender, BufferingChangedEventArgs e)
        {
            if (savedSession?.RecordingModel == null)
            {
                return;
            }
            BufferingChanged?.Invoke(this, new EventArgs<bool>(e.IsBuffering));
        }

        /// <summary>
        /// Reconnects when a license arrives while no stream runs, and closes the stream with a
        /// message when the license is lost during streaming. Other combinations change nothing.
        /// Only changes for the saved camera's server count.
        /// </summary>
        private void OnLicenseStatusChanged(object sender, EventArgs<LicenseStatus> e)
        {
            var session = savedSession;

            Log.Debug(
                "License status is updated: {0}-{1}",
                session?.Camera?.Name,
                session?.Camera?.Device?.Address);

            if (session == null || session.Camera.ServerId != e.Data.ServerId || videoView?.IsInitialized != true)
            {
                return;
            }

            var isLicensed = licenseSubscriptionService.IsDeviceLicensed(session.Camera.Device?.MacAddress, session.Camera.ServerId);

            Log.Debug(
                "New is licensed status: {0}, {1}-{2}",
                isLicensed,
                session.Camera?.Name,
                session.Camera?.Device?.Address);

            if (videoView?.StreamController == null && isLicensed)
            {
                TryReconnect(this, EventArgs.Empty);
            }
            else if (videoView?.StreamController != null && !isLicensed)
            {
                MessageChanged?.Invoke(
                    this,
                    new MessageEventArgs(
                        Resources.CameraVideoControl_NotLicensed,
                        isStreamMessage: true));

                CloseStreamInternal();
            }
        }

        /// <summary>
        /// Applies to live view only; it is ignored when the session has a recording or the service
        /// is in playback mode. OK with no stream reconnects, and Maintenance during a stream
        /// closes it with a message. Other statuses change nothing.
        /// </summary>
        private void OnMaintenanceStatusUpdated(object sender, EventArgs e)
        {
            var session = savedSession;

            Log.Debug(
                        "Maintenance status is updated: {0}-{1}",
                        session?.Camera?.Name,
                        session?.Camera?.Device?.Address);

            if (session == null ||
                session.RecordingModel != null ||
                IsPlaybackMode ||
                videoView?.IsInitialized != true)
            {
                return;
            }

            var newMaintenanceStatus = session.Camera?.Device?.MaintenanceStatus;

            Log.Debug(
                "New maintenance status: {0}, {1}-{2}",
                newMaintenanceStatus,
                session.Camera?.Name,
                session.Camera?.Device?.Address);

            if (videoView?.StreamController == null && newMaintenanceStatus == WindowsClientApi.DeviceHandling.Devices.MaintenanceStatus.OK)
            {
                TryReconnect(this, EventArgs.Empty);
            }
            else if (videoView?.StreamController != null && newMaintenanceStatus == WindowsClientApi.DeviceHandling.Devices.MaintenanceStatus.Maintenance)
            {
                MessageChanged?.Invoke(this,
                                       new MessageEventArgs(
                                           Resources.CameraVideoControl_Maintenance,
                                           isStreamMessage: true));

                CloseStreamInternal();
            }
        }

        /// <summary>
        /// Applies to live view only, like the maintenance handler. A valid status with no stream
        /// reconnects, and an invalid status during a stream may close it.
        /// </summary>
        private void NetworkStatusUpdated(object sender, EventArgs e)
        {
            var session = savedSession;

            Log.Debug(
                "Network status is updated: {0}-{1}",
                session?.Camera?.Name,
                session?.Camera?.Device?.Address);

            if (session == null || 
                session.RecordingModel != null || 
                IsPlaybackMode || 
                videoView?.IsInitialized != true)
            {
                return;
            }

            var isValidNetworkStatus = StreamServiceHelper.IsValidNetworkStatus(session.Camera);

            Log.Debug(
                "New is valid network status: {0}, {1}-{2}",
                isValidNetworkStatus,
                session.Camera?.Name,
                session.Camera?.Device?.Address);

            if (videoView?.StreamController == null && isValidNetworkStatus)
            {
                TryReconnect(this, EventArgs.Empty);
            }
            else if (videoView?.StreamController != null && !isValidNetworkStatus)
            {
                // The helper can return a blank message for an invalid status; the stream then
                // keeps running.
                var displayMessage = StreamServiceHelper.VerifyNetworkStatus(session.Camera);
                if (string.IsNullOrWhiteSpace(displayMessage))
                {
                    return;
                }

                MessageChanged?.Invoke(
                    this,
                    new MessageEventArgs(
                        displayMessage,
                        isStreamMessage: true));

                CloseStreamInternal();
            }
        }

        /// <summary>
        /// Reconnects only when the added server hosts the saved camera, the view is initialized
        /// and no stream is running.
        /// </summary>
        private void OnServerAdded(object sender, EventArgs<ServerId> e)
        {
            if (savedSession == null || savedSession?.Camera.ServerId != e.Data || videoView?.IsInitialized != true || videoView?.StreamController != null)
            {
                return;
            }

            TryReconnect(this, EventArgs.Empty);
        }

        /// <summary>
        /// The hardware decoding mode and display adapter are read only when a stream starts, so
        /// changing either one reconnects a running stream. Other settings take effect at the next
        /// start.
        /// </summary>
        private void RenderingClientSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IRenderingClientSettings.HardwareDecodingMode):
                case nameof(IRenderingClientSettings.SelectedDisplayAdapter):

                    // Trigger reconnect if there is something changed which needs a new StreamConfiguration
                    if (savedSession == null || videoView?.IsInitialized != true || videoView?.StreamController == null)
                    {
                        return;
                    }

                    TryReconnect(sender, EventArgs.Empty);
                    break;
            }
        }
    }
}
