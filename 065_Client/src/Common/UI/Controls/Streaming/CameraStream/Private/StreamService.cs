using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.Services.DisplayAdapter;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Shared.Split;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using Telvonex.MediaStreaming.Codecs;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.LicenseHandling;
using Client.Common.LicenseHandlingNew;
using Client.Common.MediaStreaming;
using Client.Common.RenderWindow;
using Client.Common.Settings;
using Client.Properties;
using Client.Views.Settings;
using CA.Core.FeatureToggling;
using CA.Core.Properties;
using CA.Core.Telemetering;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.VideoSourceHandling.LiveViewStreaming;
using Client.Views.Cameras;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private
{
    /// <summary>
    /// Owns at most one saved session and one registered stream controller at a time, and reacts to
    /// the events of the services passed to the constructor on behalf of the registered view.
    /// </summary>
    internal class StreamService : IStreamService
    {
        /// <summary>
        /// HResult values compared with MediaStreamException.HResult in StartStreamInternalAsync to
        /// choose between treating a failure as a cancelled open, showing a message or retrying.
        /// </summary>
        private const int OperationCanceledHResult = 2;
        private const int ManagerInitFailedHResult = -2147221164;
        private const int SecureDisplayErrorHResult = -2147220877;
        private const int VideoOnlyHResult = -2147220906;

        private readonly IServerInformationService serverInformationService;
        private readonly ILicenseInformationService licenseInformationService;
        private readonly ILicenseSubscriptionService licenseSubscriptionService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IRemoteDesktopService remoteDesktopService;
        private readonly IDisplayAdapterService displayAdapterService;
        private readonly IRenderingClientSettings renderingClientSettings;
        private readonly IMediaStreamUriService mediaStreamUriService;
        private readonly IMediaServerSessionService mediaServerSessionService;
        private readonly ILiveViewUserSettings liveViewUserSettings;
        /// <summary>
        /// Called with each newly registered controller when the LogStreamStatistics user setting
        /// is on; the logger it returns is disposed in UnregisterStreamController.
        /// </summary>
        private readonly Func<IStreamController, StreamMetricLogger> streamMetricProvider;
        /// <summary>
        /// Shared by the start delegate in OpenStreamInternalAsync and the view close queued in
        /// CloseStreamInternal, so both kinds of work go through the same throttler built with a
        /// limit of 1, and the start path logs its entry as a queued request.
        /// </summary>
        private readonly Telvonex.Core.Threading.TaskThrottler startStreamThrottler = new TaskThrottler(1);
        /// <summary>
        /// Guards creation, start and disposal of connectionHandler, which failure paths and event
        /// handlers can reach from different threads.
        /// </summary>
        private readonly object connectionHandlerSyncLock = new object();
        /// <summary>
        /// Guards cts; every replace, cancel or null of it happens under this lock.
        /// </summary>
        private readonly object ctsSyncLock = new object();
        /// <summary>
        /// The controller whose events are attached; CloseStream sets it to null, but
        /// CloseStreamInternal only detaches its events, so its PtzState is still read by the next
        /// start.
        /// </summary>
        private IStreamController currentStreamController;
        /// <summary>
        /// Read by TryReconnect for the playback position to resume from; cleared by
        /// OpenStreamAsync and CloseStream but not by CloseStreamInternal, so a reconnect after an
        /// internal close still resumes from the last controller.
        /// </summary>
        private IStreamController reconnectStreamController;
        private IVideoView videoView;
        /// <summary>
        /// Replaced by every internal open; null means no open is pending, which the cancellation
        /// branch of OpenStreamInternalAsync uses to decide whether to detach handlers.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Created lazily by StartReconnectionTimer and disposed and set to null by
        /// StopReconnectionTimer, so null means no countdown is running.
        /// </summary>
        private ConnectionHandler connectionHandler;
        /// <summary>
        /// The session that reconnects reopen; while it is saved, its camera's PropertyChanged and
        /// its device's maintenance and network events are subscribed to this service.
        /// </summary>
        private StreamSession savedSession;
        private StreamMetricLogger streamMetricLogger;
        /// <summary>
        /// True while the throttled start delegate runs; the license, maintenance and network
        /// handlers treat that state like having no controller and reconnect when the status turns
        /// good.
        /// </summary>
        private bool isOpeningStream;

        public StreamService(
            IServerInformationService serverInformationService,
            ILicenseInformationService licenseInformationService,
            ILicenseSubscriptionService licenseSubscriptionService,
            ICameraCacheService cameraCacheService,
            IRemoteDesktopService remoteDesktopService,
            IDisplayAdapterService displayAdapterService,
            IRenderingClientSettings renderingClientSettings,
            IMediaStreamUriService mediaStreamUriService,
            IMediaServerSessionService mediaServerSessionService,
            ILiveViewUserSettings liveViewUserSettings,
            Func<IStreamController, StreamMetricLogger> streamMetricProvider)
        {
            this.serverInformationService = serverInformationService;
            this.licenseInformationService = licenseInformationService;
            this.licenseSubscriptionService = licenseSubscriptionService;
            this.cameraCacheService = cameraCacheService;
            this.remoteDesktopService = remoteDesktopService;
            this.displayAdapterService = displayAdapterService;
            this.renderingClientSettings = renderingClientSettings;
            this.mediaStreamUriService = mediaStreamUriService;
            this.mediaServerSessionService = mediaServerSessionService;
            this.liveViewUserSettings = liveViewUserSettings;
            this.streamMetricProvider = streamMetricProvider;
            // When the remote desktop service runs this action, the current stream is closed and
            // the saved session is opened again, with a running countdown kept because
            // TryReconnect passes false for the reset flag.
            remoteDesktopService.RestoreAction = () =>
            {
                CloseStreamInternal();
                TryReconnect(this, EventArgs.Empty);
            };
        }

        public event EventHandler<MessageEventArgs> MessageChanged;
        public event EventHandler<EventArgs> StreamOpened;
        public event EventHandler<EventArgs> StreamClosed;
        public event EventHandler<Telvonex.Core.Threading.EventArgs<bool>> BufferingChanged;

        /// <summary>
        /// Set by the owner; limits SetPlaybackRate to playback, makes TryReconnect need a position
        /// and recording and take the position from the last controller, and stops the maintenance
        /// and network handlers from reconnecting.
        /// </summary>
        public bool IsPlaybackMode { get; set; }

        /// <summary>
        /// Must be called before any open, since the opens return false while videoView is null or
        /// not initialized; every subscription here is removed again by Unregister.
        /// </summary>
        public void Register(IVideoView video)
        {
            this.videoView = video;
            this.remoteDesktopService.SubscribeToEvents();
            this.cameraCacheService.CameraDeleted += this.OnCameraDeleted;
            this.cameraCacheService.FlushPerformed += this.OnFlushPerformed;
            this.serverInformationService.ServerAdded += this.OnServerAdded;
            this.serverInformationService.ServerRemoved += this.OnServerRemoved;
            this.serverInformationService.ServerConnectionStateChanged += this.OnServerConnectionStateChanged;
            // The ACSP feature toggle picks which license service is watched; Unregister reads the
            // same toggle, so the handler it removes is the one added here only while the toggle
            // keeps its value.
            if (DevelopmentFeatures.ACSP)
            {
                this.licenseInformationService.LicenseInformationChanged += this.OnLicenseInformationChanged;
            }
            else
            {
                this.licenseSubscriptionService.LicenseStatusChanged += this.OnLicenseStatusChanged;
            }
            this.renderingClientSettings.PropertyChanged += this.RenderingClientSettingsOnPropertyChanged;
        }

        /// <summary>
        /// Cancels any pending open first, so a start still waiting in the throttler or inside the
        /// view sees the cancelled token, then stops the countdown and detaches the controller
        /// before the session and service handlers.
        /// </summary>
        public void Unregister()
        {
            lock (this.ctsSyncLock)
            {
                this.cts?.Cancel();
                this.cts?.Dispose();
                this.cts = null;
            }

            this.StopReconnectionTimer();
            this.remoteDesktopService.StreamController = null;
            this.UnregisterStreamController();

            // savedSession itself stays set here, unlike in CloseStream; only its camera and
            // device handlers are removed.
            if (this.savedSession != null)
            {
                var device = this.savedSession.Camera.Device;
                device.MaintenanceStatusUpdated -= this.OnMaintenanceStatusUpdated;
                device.NetworkStatusUpdated -= this.NetworkStatusUpdated;
                this.savedSession.Camera.PropertyChanged -= this.CameraOnPropertyChanged;
            }

            // With the view cleared, any open still running finds it uninitialized at its next
            // check and returns false.
            this.videoView = null;
            this.remoteDesktopService.UnsubscribeToEvents();
            this.cameraCacheService.CameraDeleted -= this.OnCameraDeleted;
            this.cameraCacheService.FlushPerformed -= this.OnFlushPerformed;
            this.serverInformationService.ServerAdded -= this.OnServerAdded;
            this.serverInformationService.ServerRemoved -= this.OnServerRemoved;
            this.serverInformationService.ServerConnectionStateChanged -= this.OnServerConnectionStateChanged;
            if (DevelopmentFeatures.ACSP)
            {
                this.licenseInformationService.LicenseInformationChanged -= this.OnLicenseInformationChanged;
            }
            else
            {
                this.licenseSubscriptionService.LicenseStatusChanged -= this.OnLicenseStatusChanged;
            }
            this.renderingClientSettings.PropertyChanged -= this.RenderingClientSettingsOnPropertyChanged;
        }

        /// <summary>
        /// Closes the stream and forgets the session, so TryReconnect and every status handler
        /// return early afterwards; for example a ServerAdded event for the same server no longer
        /// reopens anything.
        /// </summary>
        public void CloseStream()
        {
            // The field is cleared before the handlers are removed, so a handler that runs in
            // between already sees no saved session.
            StreamSession session = this.savedSession;
            this.savedSession = null;
            if (session != null)
            {
                var device = session.Camera.Device;
                device.MaintenanceStatusUpdated -= this.OnMaintenanceStatusUpdated;
                device.NetworkStatusUpdated -= this.NetworkStatusUpdated;
                session.Camera.PropertyChanged -= this.CameraOnPropertyChanged;
            }

            // CloseStreamInternal cancels a pending open, stops the countdown and queues the view
            // close; the two controller fields are cleared after it, so a later playback reconnect
            // cannot resume from the old position.
            this.CloseStreamInternal();
            this.currentStreamController = null;
            this.reconnectStreamController = null;
        }

        /// <summary>
        /// Stores the level on the session so a reopened stream starts at it, and applies it to the
        /// running controller as a whole percentage: 0.456 becomes 45.6 and rounds to 46, the same
        /// conversion StartStreamInternalAsync uses.
        /// </summary>
        public void SetVolume(double volume)
        {
            if (this.savedSession != null)
            {
                this.savedSession.Volume = volume;
            }

            if (this.currentStreamController != null)
            {
                this.currentStreamController.Volume = (int)Math.Round(volume * 100);
            }
        }

        /// <summary>
        /// In playback mode only, restarts the saved session at a new rate because the rate is part
        /// of the stream configuration built at start; without a camera or outside playback mode it
        /// does nothing.
        /// </summary>
        public void SetPlaybackRate(PlaybackRateEventArgs args)
        {
            var session = this.savedSession;
            if (session?.Camera == null || !this.IsPlaybackMode)
            {
                return;
            }

            session.IsPaused = args.IsPaused;
            session.PlaybackRate = args.PlaybackRate;
            // The position is chosen before CloseStream clears the controller: an explicit
            // position in the arguments wins, otherwise the running controller's UtcPosition,
            // otherwise the position already on the session.
            session.Position = args.Position.HasValue ? args.Position : this.currentStreamController?.UtcPosition ?? session.Position;

            // CloseStream clears savedSession, but the local copy keeps the session alive and
            // OpenStreamInternalAsync saves it again.
            this.CloseStream();
            Log.Info("Reconnecting to {0}, speed ratio {1}", session.Camera, args.PlaybackRate);
            // The task is not awaited here; reset is false so a running countdown is left in
            // place.
            this.OpenStreamInternalAsync(session, false)
                .CrashOnFaulted();
        }

        /// <summary>
        /// Same pattern as SetVolume: the session keeps the value for later reopens and the running
        /// controller gets it at once.
        /// </summary>
        public void SetIsMuted(bool muted)
        {
            if (this.savedSession != null)
            {
                this.savedSession.IsMuted = muted;
            }

            if (this.currentStreamController != null)
            {
                this.currentStreamController.IsMuted = muted;
            }
        }

        /// <summary>
        /// Public entry for a new session; returns true only when a controller was started and
        /// registered, and false for every refused or failed open.
        /// </summary>
        public Task<bool> OpenStreamAsync(StreamSession session, bool resetReconnectionHandler = true)
        {
            lock (this.ctsSyncLock)
            {
                this.cts?.Cancel();
                this.cts?.Dispose();
                this.cts = null;
            }

            // Cleared so the new session cannot take a playback position from a stream of the
            // previous session during a reconnect.
            this.reconnectStreamController = null;
            return this.OpenStreamInternalAsync(session, resetReconnectionHandler);
        }

        /// <summary>
        /// Shared by the public open, SetPlaybackRate and TryReconnect; resetReconnectionHandler
        /// decides whether a running countdown is stopped before the new attempt.
        /// </summary>
        private Task<bool> OpenStreamInternalAsync(StreamSession session, bool resetReconnectionHandler = true)
        {
            Parameter.RequiresNotNull(session);
            CancellationToken ct;
            // A fresh source per call cancels any open still pending, so only the latest call's
            // token stays live and the older one stops at its next cancellation check.
            lock (this.ctsSyncLock)
            {
                this.cts?.Cancel();
                this.cts?.Dispose();
                this.cts = new CancellationTokenSource();
                ct = this.cts.Token;
            }

            // The token is also passed to Task.Run, so if it is already cancelled before the
            // delegate starts the returned task ends cancelled instead of returning false.
            return Task.Run<bool>(
                async () =>
                    {
                        // Checked before anything is saved, so a refused open leaves the
                        // previously saved session and its handlers unchanged.
                        if (this.videoView?.IsInitialized != true)
                        {
                            Log.Debug("Has not been initialized: {0}", session.Camera);
                            return false;
                        }

                        // GetConnectingMessage reads savedSession, which is replaced only further
                        // down, so the text follows the session saved before this call; on
                        // reconnects that is the same session.
                        this.MessageChanged?.Invoke(this, new MessageEventArgs(GetConnectingMessage(), false));

                        // Reconnect paths pass false so the countdown that triggered them keeps
                        // its handler; a fresh open passes true so a countdown left from an
                        // earlier session is disposed.
                        if (resetReconnectionHandler)
                        {
                            this.StopReconnectionTimer();
                        }

                        // Handlers are removed from the old session before being added to the new
                        // one; when the same session is reopened this keeps each handler
                        // subscribed once instead of twice.
                        if (this.savedSession != null)
                        {
                            var savedSessionDevice = this.savedSession.Camera.Device;
                            savedSessionDevice.MaintenanceStatusUpdated -= this.OnMaintenanceStatusUpdated;
                            savedSessionDevice.NetworkStatusUpdated -= this.NetworkStatusUpdated;
                            this.savedSession.Camera.PropertyChanged -= this.CameraOnPropertyChanged;
                        }

                        this.savedSession = session;
                        var device = session.Camera.Device;
                        device.MaintenanceStatusUpdated += this.OnMaintenanceStatusUpdated;
                        device.NetworkStatusUpdated += this.NetworkStatusUpdated;
                        session.Camera.PropertyChanged += this.CameraOnPropertyChanged;
                        // A refused check has already shown its message and started or stopped the
                        // countdown; the session stays saved with its handlers so later status
                        // events can reopen it.
                        if (!this.VerifyAccessCamera(session.Camera, session))
                        {
                            return false;
                        }

                        // Without a media server session record for the camera's server no URI can
                        // be built, and the call returns false without a message.
                        if (!this.mediaServerSessionService.TryGetMediaServerSessionRecord(session.Camera.ServerId,
                                out MediaServerSessionRecord mediaServerSessionRecord))
                        {
                            return false;
                        }

                        try
                        {
                            // Checked once before queuing and again inside the delegate, because
                            // the delegate can wait in the throttler while a newer open cancels
                            // this token.
                            ct.ThrowIfCancellationRequested();
                            Log.Info("Add start stream request to queue: {0}", session.Camera);
                            bool result = await this.startStreamThrottler.Run(
                                              () =>
                                              {
                                                  ct.ThrowIfCancellationRequested();
                                                  this.isOpeningStream = true;
                                                  if (!session.Camera.Id.HasValue)
                                                  {
                                                      Log.Warn("Aborted stream start, id of camera {0} is null", session.Camera);
                                                      return Task.FromResult(false);
                                                  }

                                                  Uri source;
                                                  // A session without a recording model is opened as
                                                  // live view; one with a recording model needs a
                                                  // position and is opened as playback of that
                                                  // recording.
                                                  if (session.RecordingModel == null)
                                                  {
                                                      source = this.mediaStreamUriService.GetSourceFilterLiveViewUri(
                                                          session.Camera.ServerId,
                                                          session.Camera.Id.Value,
                                                          session.QualityLevel,
                                                          session.RenderAudio,
                                                          session.ShowOverlays,
                                                          mediaServerSessionRecord);
                                                  }
                                                  else
                                                  {
                                                      if (!session.Position.HasValue)
                                                      {
                                                          Log.Warn("Aborted stream start, session.Position is null");
                                                          return Task.FromResult(false);
                                                      }
                    
                                                      source = this.mediaStreamUriService.GetSourceFilterPlaybackUri(
                                                          new PlaybackRequest(
                                                              session.Camera.ServerId,
                                                              session.Camera.Id.Value,
                                                              session.RecordingModel.ExtendedRecordingId.InternalValue,
                                                              true,
                                                              false,
                                                              session.ShowOverlays,
                                                              mediaServerSessionRecord));
                                                  }

                                                  // Only the absolute URI string reaches the source
                                                  // filter configuration built in
                                                  // StartStreamInternalAsync.
                                                  return this.StartStreamInternalAsync(source.AbsoluteUri, session, ct);
                                              },
                                              ct);
                            this.isOpeningStream = false;
                            return result;
                        }
                        catch (OperationCanceledException)
                        {
                            // A cancelled open detaches the handlers this call attached, unless a
                            // newer open has started and owns them. Other exceptions leave them
                            // attached.
                            Log.Debug("Cancelling starting of stream for {0}", session.Camera);
                            bool newerOpenStarted;
                            lock (this.ctsSyncLock)
                            {
                                // cts is null when the cancel came from Unregister or
                                // CloseStreamInternal; an internal open that followed has already
                                // put a fresh non-null source in place.
                                newerOpenStarted = this.cts != null;
                            }

                            if (!newerOpenStarted)
                            {
                                device.MaintenanceStatusUpdated -= this.OnMaintenanceStatusUpdated;
                                device.NetworkStatusUpdated -= this.NetworkStatusUpdated;
                                session.Camera.PropertyChanged -= this.CameraOnPropertyChanged;
                            }
                        }
                        catch (Exception e) when (e.IsNotFatal())
                        {
                            Log.Warn(e);
                        }
                        finally
                        {
                            // Resets the flag on every path, including cancellation and
                            // exceptions, so the status handlers do not stay in their opening
                            // branch.
                            this.isOpeningStream = false;
                        }

                        return false;
                    }, ct);
        }

        /// <summary>
        /// Reacts only to changes of the saved session's camera; four property names are handled
        /// and any other name is ignored.
        /// </summary>
        private void CameraOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CameraModel.IsEnabled):
                {
                    // Applies to live sessions only; enabling the camera reopens it, disabling
                    // shows the message and closes internally, keeping the session so a later
                    // enable can reopen it.
                    if (this.savedSession?.Camera == null || this.savedSession?.RecordingModel != null)
                    {
                        return;
                    }

                    if (this.savedSession.Camera.IsEnabled)
                    {
                        this.TryReconnect(this, EventArgs.Empty);
                    }
                    else
                    {
                        this.MessageChanged?.Invoke(this, new MessageEventArgs(Resources.CameraVideoControl_Disabled, true));
                        this.CloseStreamInternal();
                    }

                    break;
                }

                case nameof(CameraModel.IsRemoved):
                {
                    // Acts only when the camera has just become removed; a change back to not
                    // removed does nothing here.
                    if (this.savedSession?.Camera == null || !this.savedSession.Camera.IsRemoved)
                    {
                        return;
                    }

                    this.MessageChanged?.Invoke(this, new MessageEventArgs(Resources.CameraVideoControl_Removed, true));
                    this.CloseStreamInternal();
                    break;

                }

                case nameof(CameraModel.HasNoAccess):
                {
                    // Shows the no-access message without closing the stream.
                    if (this.savedSession?.Camera == null || !this.savedSession.Camera.HasNoAccess)
                    {
                        return;
                    }

                    this.MessageChanged?.Invoke(this, new MessageEventArgs(Resources.CameraVideoControl_NoAccess, true));
                    break;
                }

                case nameof(CameraModel.LiveViewAvailability):
                {
                    // Ignored for disabled cameras; any other availability than Available first
                    // closes the stream, then the reconnect's access check shows the matching
                    // availability message, or reopens when it became Available.
                    if (this.savedSession?.Camera == null || !this.savedSession.Camera.IsEnabled)
                    {
                        return;
                    }

                    if (this.savedSession.Camera.LiveViewAvailability != CameraLiveViewAvailabilityDto.Available)
                    {
                        this.CloseStreamInternal();
                    }

                    this.TryReconnect(this, EventArgs.Empty);
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the full stream configuration from the rendering settings and the session, asks
        /// the view to start it, and returns true only after the new controller is registered;
        /// retryable failures start the countdown and return false.
        /// </summary>
        private async Task<bool> StartStreamInternalAsync(string source, StreamSession session, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            Log.Debug("Starting stream {0}", session.Camera);
            // The adapter is read from the settings at every start, which is why
            // RenderingClientSettingsOnPropertyChanged restarts a running stream when the adapter
            // changes.
            DisplayAdapterInformation displayAdapter = new DisplayAdapterInformation(
                this.renderingClientSettings.SelectedDisplayAdapter.DeviceId,
                this.renderingClientSettings.SelectedDisplayAdapter.DeviceIndex,
                this.renderingClientSettings.SelectedDisplayAdapter.Description);

            Telvonex.MediaEngine.Streaming.Data.HardwareDecodingMode hardwareDecoding = this.renderingClientSettings.HardwareDecodingMode;
            DecoderConfiguration decoderConfiguration = new DecoderConfiguration(
                displayAdapter,
                this.GetH264QualityMode(),
                hardwareDecoding,
                this.renderingClientSettings.HardwareDecoderPixelRateLimit,
                false);
            // A camera whose capabilities set OverrideColor is rendered with ST170M coefficients,
            // any other with BT601.
            MatrixCoefficient colorConversion = session.Camera.Capabilities.OverrideColor
                                                    ? MatrixCoefficient.ST170M
                                                    : MatrixCoefficient.BT601;
            // Carries the digital PTZ state of the previously registered controller into the new
            // renderer configuration, so a reconnect keeps it; null when no controller was ever
            // registered.
            PtzState ptzState = this.currentStreamController?.PtzState;
            RendererConfiguration rendererConfiguration = new RendererConfiguration(
                session.FillMode,
                colorConversion,
                this.GetRenderMode(),
                null,
                ptzState?.DigitalPtzState);

            bool ignoreFrameTimeInLiveView = this.renderingClientSettings.IgnoreFrameTimeInLiveView;
            // The camera's own buffer duration is added only when frame time is not ignored; for
            // example a jitter setting of 200 and a camera buffer of 300 give 500, and with
            // IgnoreFrameTimeInLiveView set they give 200.
            var liveViewSettingsBufferDuration = ignoreFrameTimeInLiveView ? 0 : session.Camera.LiveViewSettings?.BufferDuration ?? 0;
            uint jitterBufferDuration = (session.Camera.IsLiveViewMechanicalPtzUsed
                                            ? this.renderingClientSettings.JitterBufferDurationPtz
                                            : this.renderingClientSettings.JitterBufferDuration)
                                        + (uint)liveViewSettingsBufferDuration; // Adding settings defined by design
            // For audio device products the audio jitter buffer uses the video jitter setting
            // instead of the audio one.
            uint jitterBufferDurationAudio = session.Camera.Device.ProductType == WindowsClientApi.DeviceHandling.Devices.ProductType.TelvonexAudioDevice ?
                                             this.renderingClientSettings.JitterBufferDuration
                                             : this.renderingClientSettings.JitterBufferDurationAudio;

            // The last flag is true only in live view with IgnoreFrameTimeInLiveView set; in
            // playback mode frame times are always kept.
            SourceFilterConfiguration sourceConfiguration = new SourceFilterConfiguration(
                source,
                jitterBufferDuration,
                jitterBufferDurationAudio,
                ignoreFrameTimeInLiveView && !this.IsPlaybackMode);

            bool renderAudio = session.RenderAudio;
            // Playback renders audio only near normal speed: a rate of 1.005 differs from 1.0 by
            // less than 0.01 and keeps audio, while 2.0 or 0.5 turn it off; live view keeps the
            // session's choice.
            if (session.RecordingModel != null)
            {
                renderAudio = renderAudio && Math.Abs(session.PlaybackRate - 1.0) < 0.01;
            }

            StreamConfiguration configuration = new StreamConfiguration(
                renderAudio,
                TimeSpan.Zero,
                sourceConfiguration,
                decoderConfiguration,
                StreamServiceHelper.GetVideoTransformConfiguration(session),
                rendererConfiguration,
                session.Camera.Name,
                session.Position,
                session.PlaybackRate);

            try
            {
                // Checked again because the view may have been unregistered while this start
                // waited in the throttler.
                if (this.videoView?.IsInitialized != true)
                {
                    return false;
                }

                // A null view yields a null controller through the fallback task, which ends in
                // the false return below.
                IStreamController streamController = await (this.videoView?.StartStreamAsync(
                                                         configuration,
                                                         ct,
                                                         session.IsPaused,
                                                         true,
                                                         (int)System.Math.Round(session.Volume * 100),
                                                         session.IsMuted,
                                                         session.DigitalPreset)
                                                     ?? Task.FromResult<IStreamController>(null));
                if (streamController == null)
                {
                    return false;
                }

                // Ignore the outcome if the operation was cancelled
                if (ct.IsCancellationRequested)
                {
                    // A controller that finishes starting after cancellation is closed instead of
                    // registered, then the throw sends control to the cancellation catch, which
                    // logs and returns false.
                    streamController.Close();
                    ct.ThrowIfCancellationRequested();
                }

                this.RegisterStreamController(streamController);
                // The remote desktop service gets the same controller; CloseStreamInternal and
                // Unregister set it back to null.
                this.remoteDesktopService.StreamController = streamController;
                return true;
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Cancelling starting of stream for {0}", session.Camera);
            }
            catch (CommunicationException ce)
            {
                Log.Warn("CommunicationException occurred while opening a live stream: {0}: {1}", session.Camera, ce);
                this.StartReconnectionTimer();
            }
            catch (MediaStreamException mse)
            {
                // An already cancelled token, or an undefined category with
                // OperationCanceledHResult, counts as a stream closed before it opened: no
                // message, no retry.
                if (ct.IsCancellationRequested
                    || (mse.Category == MediaStreamErrorCategory.Undefined
                        && mse.HResult == OperationCanceledHResult))
                {
                    Log.Info("The streaming was stopped/closed/finished before it was opened: {0}", session.Camera);
                    return false;
                }

                Log.Warn("Failed to open video source: {0}: {1}.", session.Camera, mse);
                // Renderer failures with ManagerInitFailedHResult show the missing decoders
                // message and do not retry; the other failures in this catch start the countdown.
                if (mse.Category == MediaStreamErrorCategory.Renderer
                    && mse.HResult == ManagerInitFailedHResult)
                {
                    Log.Error("Decoders are missing: {0}", session.Camera);
                    this.MessageChanged?.Invoke(this, new MessageEventArgs(Resources.CameraVideoControl_MissingDecoders, true));
                }
                else if (mse.Category == MediaStreamErrorCategory.Renderer
                         && (mse.HResult == ManagerInitFailedHResult || mse.HResult == SecureDisplayErrorHResult))
                {
                    Log.Error("VMR not available, assuming insufficient driver capabilities: {0}", session.Camera);
                    this.MessageChanged?.Invoke(this, new MessageEventArgs(Resources.CameraVideoControl_RemoteDesktop, true));
                }
                else if (mse.Category == MediaStreamErrorCategory.Renderer && mse.HResult == VideoOnlyHResult)
                {
                    // Restart in video only mode
                    session.RenderAudio = false;
                    // RenderAudio is turned off on the session object that stays saved, so the
                    // countdown's reopen builds a video-only configuration.
                    this.StartReconnectionTimer();
                }
                else
                {
                    this.StartReconnectionTimer();
                }
            }
            catch (Exception e)
            {
                Telemetry.Exception(TelemetryCategory.Client, e);

                if (ct.IsCancellationRequested)
                {
                    return false;
                }

                Log.Warn("{0}: {1}", session.Camera, e);
                throw;
            }

            // Reached only by the caught paths above, so every failed or cancelled start returns
            // false.
            return false;
        }

        /// <summary>
        /// Detaches the previous controller first so its events stop reaching the handlers, then
        /// makes the new one both current and the reconnect source.
        /// </summary>
        private void RegisterStreamController(IStreamController streamController)
        {
            this.UnregisterStreamController();
            if (streamController == null)
            {
                return;
            }

            streamController.StateChanged += this.OnStateChanged;
            streamController.SourceFilterReconnectionFailed += this.OnSourceFilterReconnectionFailed;
            streamController.DeviceReinitializationFailed += this.OnDeviceReinitializationFailed;
            streamController.MediaEnded += this.OnMediaEnded;
            streamController.GraphError += this.OnGraphError;
            streamController.BufferingChanged += this.OnBufferingChanged;
            this.currentStreamController = streamController;
            this.reconnectStreamController = streamController;
            if (this.liveViewUserSettings.LogStreamStatistics)
            {
                // The metric logger exists only when LogStreamStatistics is on at registration
                // time; switching it on later takes effect at the next registration.
                this.streamMetricLogger = this.streamMetricProvider(streamController);
            }
            // Runs the state handler once with the controller's present state, because a state
            // reached before these subscriptions would otherwise never raise StreamOpened or
            // StreamClosed.
            this.OnStateChanged(streamController, new GraphStateChangedEventArgs(streamController.SurfaceId, streamController.GraphState));
        }

        /// <summary>
        /// Disposes the metric logger and removes this service's handlers from the current
        /// controller; the field itself stays set, and a second removal of the same handlers leaves
        /// the controller unchanged.
        /// </summary>
        private void UnregisterStreamController()
        {
            this.streamMetricLogger?.Dispose();
            this.streamMetricLogger = null;

            IStreamController streamController = this.currentStreamController;
            if (streamController == null)
            {
                return;
            }

            streamController.StateChanged -= this.OnStateChanged;
            streamController.SourceFilterReconnectionFailed -= this.OnSourceFilterReconnectionFailed;
            streamController.DeviceReinitializationFailed -= this.OnDeviceReinitializationFailed;
            streamController.MediaEnded -= this.OnMediaEnded;
            streamController.GraphError -= this.OnGraphError;
            streamController.BufferingChanged -= this.OnBufferingChanged;
        }

        /// <summary>
        /// When frame dropping is allowed, AllowFrameDropping is added to High.
        /// </summary>
        private H264QualityMode GetH264QualityMode()
        {
            if (!this.renderingClientSettings.AllowFrameDropping)
            {
                return H264QualityMode.High;
            }

            return H264QualityMode.High | H264QualityMode.AllowFrameDropping;
        }

        /// <summary>
        /// Maps the settings enum to the media engine enum: None and EnhancedVideoRenderer have
        /// their own values, and every other setting value maps to Vmr9.
        /// </summary>
        private Telvonex.MediaEngine.Streaming.Data.RenderMode GetRenderMode()
        {
            switch (this.renderingClientSettings.RenderMode)
            {
                case Client.Views.Settings.RenderMode.None:
                    return Telvonex.MediaEngine.Streaming.Data.RenderMode.None;
                case Client.Views.Settings.RenderMode.EnhancedVideoRenderer:
                    return Telvonex.MediaEngine.Streaming.Data.RenderMode.Evr;
            }

            return Telvonex.MediaEngine.Streaming.Data.RenderMode.Vmr9;
        }

        /// <summary>
        /// Creates the handler on the first call and reuses it, calling Start again on every later
        /// failure; its per-second event updates the countdown message and its expiry calls
        /// TryReconnect.
        /// </summary>
        private void StartReconnectionTimer()
        {
            lock (this.connectionHandlerSyncLock)
            {
                Log.Info("Starting reconnection timer: {0}", this.savedSession?.Camera);
                if (this.connectionHandler == null)
                {
                    this.connectionHandler = new ConnectionHandler();
                    this.connectionHandler.SecondElapsed += this.CountdownSecondElapsed;
                    this.connectionHandler.TimerExpired += this.TryReconnect;
                }

                this.connectionHandler.Start();
            }
        }

        /// <summary>
        /// Stops and disposes the handler entirely, so the next StartReconnectionTimer builds a new
        /// one with fresh subscriptions; does nothing when no countdown exists.
        /// </summary>
        private void StopReconnectionTimer()
        {
            lock (this.connectionHandlerSyncLock)
            {
                if (this.connectionHandler == null)
                {
                    return;
                }

                Log.Info("Stopping reconnection timer: {0}", this.savedSession?.Camera);
                this.connectionHandler.Stop();
                this.connectionHandler.SecondElapsed -= this.CountdownSecondElapsed;
                this.connectionHandler.TimerExpired -= this.TryReconnect;
                this.connectionHandler.Dispose();
                this.connectionHandler = null;
            }
        }

        /// <summary>
        /// Returns true when the camera may be streamed for this session; otherwise shows the first
        /// matching reason and returns false, since the checks run in order and only one reason is
        /// chosen.
        /// </summary>
        private bool VerifyAccessCamera(CameraModel camera, StreamSession session)
        {
            // A disconnected server is the one refusal that starts the countdown, so the open is
            // retried; every other refusal below stops it and waits for a status event instead.
            if (!this.serverInformationService.IsConnected(session.Camera.ServerId))
            {
                this.MessageChanged?.Invoke(this, new MessageEventArgs(Resources.CameraVideoControl_MissingServer, true));
                this.StartReconnectionTimer();
                return false;
            }

            string result;
            if (camera.IsRemoved)
            {
                result = Resources.CameraVideoControl_Removed;
            }
            else if (camera.IsPlaceholder)
            {
                // A placeholder counts as removed only when it has an id and a server, that
                // server's cache has been flushed, and the cache cannot find the camera; otherwise
                // it is still expected to appear.
                if (camera.Id != null
                    && camera.ServerId != ServerId.Empty
                    && this.cameraCacheService.IsServerFlushed(camera.ServerId)
                    && this.cameraCacheService.FindCamera(new CameraId(camera)) == null)
                {
                    result = Resources.CameraVideoControl_Removed;
                }
                else
                {
                    result = Resources.CameraVideoControl_Placeholder;
                }
            }
            else if (camera.HasNoAccess)
            {
                result = Resources.CameraVideoControl_NoAccess;
            }
            else if (session.RecordingModel == null
                     && camera.Device.NetworkStatus == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Disconnected)
            {
                result = Resources.CameraVideoControl_Disconnected;
            }
            else if (session.RecordingModel == null
                     && camera.Device.NetworkStatus == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.BruteForceProtectionTriggered)
            {
                result = Resources.BruteForceProtectionTriggered_Status;
            }
            else if (session.RecordingModel == null
                     && camera.Device.NetworkStatus == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.CredentialsMismatch)
            {
                result = Resources.Device_StatusDescription_CredentialsMismatch;
            }
            else if (session.RecordingModel == null
                     && camera.Device.NetworkStatus == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.NotValidDueToWizardActive)
            {
                result = Resources.CameraVideoControl_RequiresRootSetup;
            }
            else if (!StreamServiceHelper.IsCameraAccessible(camera, session, out string sessionResult))
            {
                result = sessionResult;
            }
            else if (session.Position.HasValue && session.RecordingModel == null)
            {
                result = Resources.CameraView_No_Recording;
            }
            else if (session.RecordingModel == null && camera.LiveViewAvailability == WindowsClientApi.VideoSourceHandling.LiveViewStreaming.CameraLiveViewAvailabilityDto.NotSupported)
            {
                result = Resources.CameraVideoControl_CameraDoesNotSupportLiveView;
            }
            else if (session.RecordingModel == null && camera.LiveViewAvailability == WindowsClientApi.VideoSourceHandling.LiveViewStreaming.CameraLiveViewAvailabilityDto.Inactive)
            {
                result = Resources.CameraVideoControl_LiveViewWillAppearWhenActivatedOnCamera;
            }
            else if (session.RecordingModel == null && camera.LiveViewAvailability == WindowsClientApi.VideoSourceHandling.LiveViewStreaming.CameraLiveViewAvailabilityDto.RemoteInactive)
            {
                result = Resources.CameraVideoControl_RemoteActivationAvailable;
            }
            else if (DevelopmentFeatures.ACSP ? this.licenseInformationService.IsDeviceLicensed(camera.Device.ApiMode, camera.ServerId) : this.licenseSubscriptionService.IsDeviceLicensed(camera.Device.MacAddress, camera.ServerId))
            {
                result = session.RecordingModel == null ? StreamServiceHelper.VerifyNetworkStatus(camera) : null;
            }
            else if (DevelopmentFeatures.ACSP)
            {
                result = Resources.CameraVideoControl_ServerNotLicensed;
            }
            else
            {
                result = Resources.CameraVideoControl_NotLicensed;
            }

            // A null, empty or whitespace result means every check passed.
            if (string.IsNullOrWhiteSpace(result))
            {
                return true;
            }

            // Stopping the countdown keeps its per-second message from replacing the reason shown
            // next.
            this.StopReconnectionTimer();
            this.MessageChanged?.Invoke(this, new MessageEventArgs(result, true));
            return false;
        }

        /// <summary>
        /// Stops the stream but keeps savedSession and its camera and device handlers, so status
        /// events can reopen it; CloseStream adds forgetting the session on top of this.
        /// </summary>
        private void CloseStreamInternal()
        {
            // The configuration is stored and StreamClosed is raised before the pending open is
            // cancelled and the controller detached.
            this.videoView?.StoreStreamConfiguration();
            this.StreamClosed?.Invoke(this, EventArgs.Empty);

            lock (this.ctsSyncLock)
            {
                this.cts?.Cancel();
                this.cts?.Dispose();
                this.cts = null;
            }

            this.StopReconnectionTimer();
            this.remoteDesktopService.StreamController = null;
            this.UnregisterStreamController();
            // The view close is queued on the start throttler, so it runs after any start already
            // in it; the returned task is not awaited, and Task.Run keeps CloseStream off the
            // throttler's calling thread.
            this.startStreamThrottler.Run(async () =>
            {
                await Task.Run(() =>
                {
                    this.videoView?.CloseStream();
                });
            });
        }

        /// <summary>
        /// Shared by the countdown's expiry, the status handlers and RestoreAction; does nothing
        /// without a saved camera, and in playback mode also needs a position and a recording
        /// model.
        /// </summary>
        private void TryReconnect(object sender, EventArgs e)
        {
            StreamSession session = this.savedSession;
            if (session?.Camera == null || this.IsPlaybackMode && (session.Position == null || session.RecordingModel == null))
            {
                return;
            }

            Log.Info("Trying to reconnect: {0}", session.Camera);
            IStreamController reconnector = this.reconnectStreamController;
            if (this.IsPlaybackMode && reconnector != null)
            {
                // In playback mode the session resumes from the last registered controller's UTC
                // position instead of the position it was first opened at.
                session.Position = reconnector.UtcPosition;
            }

            this.OpenStreamInternalAsync(session, false)
                .CrashOnFaulted();
        }

        /// <summary>
        /// Reconnects only while the remote desktop service reports IsConnectedToSession; otherwise
        /// the failure is ignored.
        /// </summary>
        private void OnSourceFilterReconnectionFailed(object sender, EventArgs e)
        {
            if (!this.remoteDesktopService.IsConnectedToSession)
            {
                return;
            }

            Log.Info("Source filter reconnection failed: {0}", this.savedSession?.Camera);
            this.TryReconnect(this, EventArgs.Empty);
        }

        private void OnDeviceReinitializationFailed(object sender, EventArgs eventArgs)
        {
            Log.Info("Display device reinitialization failure: {0}", this.savedSession?.Camera);
            this.TryReconnect(this, EventArgs.Empty);
        }

        /// <summary>
        /// Compares render surface ids so an end event from a controller other than the view's
        /// current one is ignored.
        /// </summary>
        private void OnMediaEnded(object sender, MediaEndedEventArgs e)
        {
            if (e.RenderSurfaceId != this.videoView?.StreamController?.SurfaceId)
            {
                Log.Debug("Media ended from wrong stream, ignore: {0}", this.savedSession?.Camera);
                return;
            }

            Log.Info("Media Ended: {0}", this.savedSession?.Camera);
            this.videoView?.StoreStreamConfiguration();
            // Playback ends by closing the controller without a reconnect, while a live stream
            // that ends starts the countdown and reports the stream as closed.
            if (this.IsPlaybackMode || this.savedSession?.RecordingModel != null)
            {
                this.videoView?.StreamController?.Close();
                return;
            }

            this.StartReconnectionTimer();
            this.StreamClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Whether a graph error is retried is decided per event code by StreamServiceHelper;
        /// recording sessions store their configuration before the countdown, and StreamClosed is
        /// raised for every graph error.
        /// </summary>
        private void OnGraphError(object sender, GraphErrorEventArgs e)
        {
            Log.Warn("GraphError in StreamController, EventCode: {0}, ErrorCode: {1} for {2}", e.EventCode, e.ErrorCode, this.savedSession?.Camera);
            if (StreamServiceHelper.ShouldReconnect(e.EventCode))
            {
                if (this.savedSession?.RecordingModel != null)
                {
                    this.videoView?.StoreStreamConfiguration();
                }

                this.StartReconnectionTimer();
            }

            this.StreamClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Also called directly by RegisterStreamController; events arriving before the view is
        /// ready or coming from another render surface are ignored.
        /// </summary>
        private void OnStateChanged(object sender, GraphStateChangedEventArgs e)
        {
            if (this.videoView?.IsInitialized != true || this.videoView?.StreamController == null)
            {
                return;
            }

            if (e.RenderSurfaceId != this.videoView?.StreamController?.SurfaceId)
            {
                Log.Debug("Video state from wrong stream, ignore: {0}", this.savedSession?.Camera);
                return;
            }

            Log.Info("State Changed to {0}: {1}", e.State, this.savedSession?.Camera);
            switch (e.State)
            {
                case FilterGraphState.None:
                    this.videoView?.StoreStreamConfiguration();
                    this.StreamClosed?.Invoke(this, EventArgs.Empty);
                    break;

                // Paused and Running both count as opened; the session's IsPaused follows the
                // state so a later reopen starts in the same play state.
                case FilterGraphState.Paused:
                case FilterGraphState.Running:
                    if (this.savedSession != null)
                    {
                        this.savedSession.IsPaused = e.State != FilterGraphState.Running;
                    }

                    this.StreamOpened?.Invoke(this, EventArgs.Empty);
                    break;

                // These states change nothing here; an enum value not listed in this switch
                // throws.
                case FilterGraphState.Motion:
                case FilterGraphState.Transition:
                case FilterGraphState.Failure:
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(e));
            }
        }

        /// <summary>
        /// Formats the seconds left into the live view text or into the recording text, depending
        /// on whether the saved session has a recording model.
        /// </summary>
        private void CountdownSecondElapsed(object sender, SecondExpiredEventArgs e)
        {
            string format = this.savedSession?.RecordingModel == null ? Resources.CameraVideoControl_Reconnecting : Resources.StreamService_ReconnectingToStream;
            this.MessageChanged?.Invoke(this, new MessageEventArgs(CA.Core.Properties.ResourcesExtension.FormatUI(format, e.SecondsLeft), false));
        }

        /// <summary>
        /// Shows a message only and leaves the stream running: removed when the camera's server is
        /// connected, missing server when it is not.
        /// </summary>
        private void OnCameraDeleted(object sender, CamerasDeletedEventArgs e)
        {
            StreamSession camera = this.savedSession;
            if (camera?.Camera != null && e.Cameras.Contains(camera.Camera))
            {
                this.MessageChanged?.Invoke(
                    this,
                    this.serverInformationService.IsConnected(camera.Camera.ServerId)

                        // The camera is not present on the server.
                        ? new MessageEventArgs(Resources.CameraVideoControl_Removed, true)

                        // We don't know what is wrong the server might just be disconnected.
                        : new MessageEventArgs(Resources.CameraVideoControl_MissingServer, true));
            }
        }

        /// <summary>
        /// After a cache flush of the saved camera's server, a camera with an id that the cache no
        /// longer finds is reported as removed; cameras with an empty server id are skipped.
        /// </summary>
        private void OnFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            StreamSession camera = this.savedSession;
            if (camera?.Camera != null && camera.Camera.ServerId == e.ServerId && camera.Camera.ServerId != ServerId.Empty)
            {
                if (camera.Camera.Id != null
                    && this.cameraCacheService.FindCamera(new CameraId(camera.Camera)) == null)
                {
                    // The camera is not present on the server.
                    this.MessageChanged?.Invoke(this, new MessageEventArgs(Resources.CameraVideoControl_Removed, true));
                }
            }
        }

        /// <summary>
        /// Acts only for the saved camera's server and only while a stream is running, then closes
        /// internally so OnServerAdded can reopen the still saved session.
        /// </summary>
        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            if (this.savedSession == null || !e.ServerIds.Contains(this.savedSession.Camera.ServerId))
            {
                return;
            }

            if (this.videoView?.IsInitialized != true || this.videoView?.StreamController == null)
            {
                return;
            }

            this.MessageChanged?.Invoke(this, new MessageEventArgs(Resources.CameraVideoControl_MissingServer, true));
            this.CloseStreamInternal();
        }

        /// <summary>
        /// Forwarded only for sessions with a recording model; live buffering changes are dropped.
        /// </summary>
        private void OnBufferingChanged(object sender, BufferingChangedEventArgs e)
        {
            if (this.savedSession?.RecordingModel == null)
            {
                return;
            }

            this.BufferingChanged?.Invoke(this, new Telvonex.Core.Threading.EventArgs<bool>(e.IsBuffering));
        }

        /// <summary>
        /// License changes for the saved camera's server under the ACSP toggle: a newly licensed
        /// device reconnects when no controller exists or an open is in progress, and a running
        /// stream whose device lost its license is closed with a message.
        /// </summary>
        private void OnLicenseInformationChanged(object sender, LicenseInformationChangedEventArgs e)
        {
            StreamSession session = this.savedSession;
            Log.Debug("License status is updated: {0}", session?.Camera);
            if (session == null || session.Camera.ServerId != e.NewValue.ServerId || this.videoView?.IsInitialized != true)
            {
                return;
            }

            bool isDeviceLicensed = this.licenseInformationService.IsDeviceLicensed(session.Camera.Device.ApiMode, session.Camera.ServerId);
            Log.Debug("New is licensed status: {0}, {1}", isDeviceLicensed, session.Camera);
            if ((this.videoView?.StreamController == null || this.isOpeningStream) && isDeviceLicensed)
            {
                Log.Debug("Trying to reconnect: {0}, isOpeningStream: {1}, hasStreamController: {2}", session.Camera, this.isOpeningStream, this.videoView?.StreamController != null);
                this.TryReconnect(this, EventArgs.Empty);
            }
            else if (this.videoView?.StreamController != null && !isDeviceLicensed)
            {
                this.MessageChanged?.Invoke(this, new MessageEventArgs(Resources.CameraVideoControl_ServerNotLicensed, true));
                this.CloseStreamInternal();
            }
        }

        /// <summary>
        /// Same decision as OnLicenseInformationChanged for the subscription license service,
        /// checked by the device's MAC address; a missing device passes null to IsDeviceLicensed.
        /// </summary>
        private void OnLicenseStatusChanged(object sender, Telvonex.Core.Threading.EventArgs<Client.Common.LicenseHandling.LicenseStatus> e)
        {
            StreamSession session = this.savedSession;
            Log.Debug("License status is updated: {0}", session?.Camera);
            if (session == null || session.Camera.ServerId != e.Data.ServerId || this.videoView?.IsInitialized != true)
            {
                return;
            }

            bool isDeviceLicensed = this.licenseSubscriptionService.IsDeviceLicensed(session.Camera.Device?.MacAddress, session.Camera.ServerId);
            Log.Debug("New is licensed status: {0}, {1}", isDeviceLicensed, session.Camera);
            if ((this.videoView?.StreamController == null || this.isOpeningStream) && isDeviceLicensed)
            {
                Log.Debug("Trying to reconnect: {0}, isOpeningStream: {1}, hasStreamController: {2}", session.Camera, this.isOpeningStream, this.videoView?.StreamController != null);
                this.TryReconnect(this, EventArgs.Empty);
            }
            else if (this.videoView?.StreamController != null && !isDeviceLicensed)
            {
                this.MessageChanged?.Invoke(this, new MessageEventArgs(Resources.CameraVideoControl_NotLicensed, true));
                this.CloseStreamInternal();
            }
        }

        /// <summary>
        /// Applies to live view only; leaving maintenance reconnects when no controller exists or
        /// an open is in progress, entering it closes a running stream, and a null status because
        /// there is no device does neither.
        /// </summary>
        private void OnMaintenanceStatusUpdated(object sender, EventArgs e)
        {
            StreamSession session = this.savedSession;
            Log.Debug("Maintenance status is updated: {0}", session?.Camera);
            if (session == null)
            {
                Log.Debug("Maintenance status could not be updated due to the saved session was missing.");
                return;
            }

            if (session.RecordingModel != null || this.IsPlaybackMode)
            {
                Log.Debug("Maintenance was not updated due to the saved session is playback mode.");
                return;
            }

            if (this.videoView?.IsInitialized != true)
            {
                Log.Debug("Maintenance status could not be updated due to video view was not initialized.");
                return;
            }

            MaintenanceStatus? maintenanceStatus = session.Camera?.Device?.MaintenanceStatus;
            Log.Debug("New maintenance status: {0}, {1}", maintenanceStatus, session.Camera);

            if ((this.videoView?.StreamController == null || this.isOpeningStream)
                && maintenanceStatus == WindowsClientApi.DeviceHandling.Devices.MaintenanceStatus.NotInMaintenanceMode)
            {
                Log.Debug("Trying to reconnect: {0}, isOpeningStream: {1}, hasStreamController: {2}", session.Camera, this.isOpeningStream, this.videoView?.StreamController != null);
                this.TryReconnect(this, EventArgs.Empty);
            }
            else if (this.videoView?.StreamController != null && maintenanceStatus == WindowsClientApi.DeviceHandling.Devices.MaintenanceStatus.InMaintenanceMode)
            {
                this.MessageChanged?.Invoke(this, new MessageEventArgs(Resources.CameraVideoControl_Maintenance, true));
                this.CloseStreamInternal();
            }
        }

        /// <summary>
        /// Live view only; a valid network status reconnects when no controller exists or an open
        /// is in progress, and an invalid one closes a running stream.
        /// </summary>
        private void NetworkStatusUpdated(object sender, EventArgs e)
        {
            StreamSession session = this.savedSession;
            Log.Debug("Network status is updated: {0}", session?.Camera);
            if (session == null || session.RecordingModel != null || this.IsPlaybackMode || this.videoView?.IsInitialized != true)
            {
                return;
            }

            bool isValidNetworkStatus = StreamServiceHelper.IsValidNetworkStatus(session.Camera);
            Log.Debug("New is valid network status: {0}, {1}", isValidNetworkStatus, session.Camera);
            if ((this.videoView?.StreamController == null || this.isOpeningStream) && isValidNetworkStatus)
            {
                Log.Debug("Trying to reconnect: {0}, isOpeningStream: {1}, hasStreamController: {2}", session.Camera, this.isOpeningStream, this.videoView?.StreamController != null);
                this.TryReconnect(this, EventArgs.Empty);
            }
            else if (this.videoView?.StreamController != null && !isValidNetworkStatus)
            {
                string networkStatus = StreamServiceHelper.VerifyNetworkStatus(session.Camera);
                // An invalid status for which VerifyNetworkStatus gives no text leaves the running
                // stream open.
                if (string.IsNullOrWhiteSpace(networkStatus))
                {
                    return;
                }

                this.MessageChanged?.Invoke(this, new MessageEventArgs(networkStatus, true));
                this.CloseStreamInternal();
            }
        }

        /// <summary>
        /// Reopens the saved session when its server comes back, but only when the view is ready
        /// and has no controller.
        /// </summary>
        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            if (this.savedSession == null || !e.ServerIds.Contains(this.savedSession.Camera.ServerId))
            {
                return;
            }

            if (this.videoView?.IsInitialized != true || this.videoView?.StreamController != null)
            {
                return;
            }

            this.TryReconnect(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reacts only to the saved camera's server reaching Connected while no controller exists.
        /// </summary>
        private void OnServerConnectionStateChanged(
            object sender,
            ServerConnectionStateChangedEventArgs e)
        {
            if (this.savedSession == null || e.ServerId != this.savedSession.Camera.ServerId || e.NewConnectionState != ServerConnectionState.Connected)
            {
                return;
            }

            if (this.videoView?.IsInitialized == false || this.videoView?.StreamController != null)
            {
                return;
            }

            // The countdown is stopped first so the reconnect happens now; TryReconnect passes
            // false and would leave a running countdown in place.
            this.StopReconnectionTimer();
            this.TryReconnect(this, EventArgs.Empty);
        }

        /// <summary>
        /// A change of hardware decoding mode or display adapter restarts a running stream, because
        /// StartStreamInternalAsync reads both only when it builds a configuration.
        /// </summary>
        private void RenderingClientSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IRenderingClientSettings.HardwareDecodingMode):
                case nameof(IRenderingClientSettings.SelectedDisplayAdapter):
                    {
                        if (this.savedSession == null || this.videoView?.IsInitialized != true || this.videoView?.StreamController == null)
                        {
                            return;
                        }

                        this.TryReconnect(sender, EventArgs.Empty);
                        break;
                    }
            }
        }

        /// <summary>
        /// Recording sessions show the buffering text while connecting; live sessions show the
        /// connecting text.
        /// </summary>
        private string GetConnectingMessage()
        {
            if (this.savedSession?.RecordingModel != null)
            {
                return Resources.Stream_AudioVideo_Buffering;
            }

            return Resources.Connecting;
        }
    }
}
