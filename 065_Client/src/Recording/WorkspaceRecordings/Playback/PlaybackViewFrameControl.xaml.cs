#pragma warning disable CA1823 // Avoid unused private fields

namespace Client.Recording.WorkspaceRecordings.Playback
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Media3D;
    using System.Windows.Threading;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.MediaEngine.Dewarp;
    using Telvonex.MediaEngine.Dewarp.Data;
    using Telvonex.MediaEngine.Services.DisplayAdapter;
    using Telvonex.MediaEngine.Services.Rendering;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.MediaEngine.Streaming.Data;
    using Telvonex.MediaEngine.Streaming.Events;
    using Telvonex.MediaEngine.UI;
    using Client.Common;
    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;
    using Client.Common.LicenseHandling;
    using Client.Common.MediaStreaming;
    using Client.Common.RenderWindow;
    using Client.Common.Snapshots;
    using Client.Configuration.Cameras.ScheduledExport.Data;
    using Client.LiveView.Ptz;
    using Client.LiveView.Settings;
    using Client.LiveView.Views.UI;
    using Client.Properties;
    using Client.Recording.Settings;
    using Client.Recording.Scrubbing;
    using Client.Recording.WorkspaceRecordings.Playback.Private;
    using Client.Common.UI.Controls;
    using Client.LiveView.Views.Data;
    using Client.Recording.WorkspaceRecordings.Playback.Process;
    using Client.Recording.StreamBuffer;
    using StreamErrorCode = Client.Recording.StreamBuffer.StreamErrorCode;
    using IRenderWindowService = Client.Common.RenderWindow.IRenderWindowService;
    using UriEncryptionObscureService = Telvonex.MediaEngine.UI.Private.UriEncryptionObscureService;

    /// <summary>
    /// Control for displaying a video frame with playback video.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Only a CTS, it will not leak memory")]
    public partial class PlaybackViewFrameControl : IViewFrameControl
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="PlaybackViewFrame"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PlaybackViewFrameProperty =
            DependencyProperty.Register("PlaybackViewFrame", typeof(PlaybackViewFrame), typeof(PlaybackViewFrameControl));

        /// <summary>
        /// Identifies the <see cref="CurrentRecording"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CurrentRecordingProperty =
            DependencyProperty.Register("CurrentRecording", typeof(RecordingViewModel), typeof(PlaybackViewFrameControl));

        /// <summary>
        /// Identifies the <see cref="IsVideoStreamOpened"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsVideoStreamOpenedProperty =
            DependencyProperty.Register("IsVideoStreamOpened", typeof(bool), typeof(PlaybackViewFrameControl), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="Volume"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty VolumeProperty =
                DependencyProperty.Register("Volume", typeof(double), typeof(PlaybackViewFrameControl), new PropertyMetadata(0.5, VolumeChanged));

        /// <summary>
        /// Identifies the <see cref="IsMuted"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsMutedProperty =
                DependencyProperty.Register("IsMuted", typeof(bool), typeof(PlaybackViewFrameControl), new PropertyMetadata(false, MuteChanged));

        /// <summary>
        /// Identifies the <see cref="IsSelected"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(PlaybackViewFrameControl), new PropertyMetadata(false, IsSelectedChanged));

        /// <summary>
        /// Identifies the <see cref="ScrubbingViewModel"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScrubbingViewModelProperty =
            DependencyProperty.Register("ScrubbingViewModel", typeof(ScrubbingOverlayControlViewModel), typeof(PlaybackViewFrameControl));

        /// <summary>
        /// Identifies the <see cref="GraphState"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GraphStateProperty =
            DependencyProperty.Register("GraphState", typeof(FilterGraphState), typeof(PlaybackViewFrameControl), new PropertyMetadata(FilterGraphState.Stopped));

        /// <summary>
        /// Identifies the <see cref="RenderSurfaceId"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RenderSurfaceIdProperty =
            DependencyProperty.Register("RenderSurfaceId", typeof(RenderSurfaceId), typeof(PlaybackViewFrameControl));

        /// <summary>
        /// Identifies the <see cref="StreamController"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StreamControllerProperty =
            DependencyProperty.Register("StreamController", typeof(IStreamController), typeof(PlaybackViewFrameControl));

        /// <summary>
        /// Identifies the <see cref="InformationOverlayModel"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty InformationOverlayModelProperty =
            DependencyProperty.Register("InformationOverlayModel", typeof(InformationOverlayModel), typeof(PlaybackViewFrameControl));
        #endregion

        /// <summary>
        /// The amount of ticks the clock is required to be paused for when simulating pause on dewarped streams.
        /// </summary>
        private const double SimulatedPauseRate = 1e-8;

        private readonly ILog log = Telvonex.Core.Logging.Log.Create();

        /// <summary>
        /// The request throttler used for the start stream operation.
        /// <para>The start stream operation is throttled because we want to prevent consecutive requests
        /// resulting in more than 1 stream being opened at a time, because the <see cref="IRenderWindowService"/>
        /// currently does not support more than 1 open stream at a time.</para>
        /// <para>We can't use a request merger, because the start stream task has the cancellation token as an
        /// argument, and a request merger will not work properly in that case.</para>
        /// </summary>
        private readonly TaskThrottler startStreamThrottler = new TaskThrottler(1);

        private readonly DispatcherTimer showBufferTimer;

        /// <summary>
        /// The event handler for <see cref="PlaybackClockDO.StateChanged"/> events.
        /// </summary>
        private readonly EventHandler<StateChangedEventArgs> clockStateHandler;

        /// <summary>
        /// The event handler for <see cref="PlaybackClockDO.Buffering"/> events.
        /// </summary>
        private readonly EventHandler<EventArgs> clockBufferingHandler;

        /// <summary>
        /// The event handler for <see cref="PlaybackClockDO.Tick"/> events.
        /// </summary>
        private readonly EventHandler<TickEventArgs> clockTickHandler;

        /// <summary>
        /// The event handler for <see cref="PlaybackClockDO.ReportMediaPosition"/> events.
        /// </summary>
        private readonly EventHandler<ReportMediaPositionEventArgs> reportMediaHandler;

        /// <summary>
        /// The event handler for <see cref="PlaybackClockDO.SpeedRatioChanged"/> events.
        /// </summary>
        private readonly EventHandler<SpeedRatioChangedEventArgs> speedRatioHandler;

        /// <summary>
        /// The event handler for <see cref="PlaybackClockDO.StreamError"/> events.
        /// </summary>
        private readonly EventHandler<StreamErrorEventArgs> streamErrorHandler;

        private readonly IServerInformationService serverInformationService;

        private readonly IRenderingClientSettings renderingClientSettings;

        private readonly IRecordingClientSettings recordingClientSettings;

        private readonly ISaveSnapshotService saveSnapshotService;

        private readonly IScrubbingService scrubbingService;

        private readonly object streamControllerLock = new object();
        private readonly IPlaybackAuditLog recordingsAuditLog;

        private readonly IRenderWindowService renderWindowService;

        private readonly IDisplayAdapterService displayAdapterService;

        private readonly IRemoteDesktopService remoteDesktopService;

        private readonly IMediaStreamUriService mediaStreamUriService;
        private readonly IMediaServerSessionService mediaServerSessionService;

        private readonly ICacheService cacheService;

        private readonly ILicenseSubscriptionService licenseSubscriptionService;

        private bool isConnected;

        private bool hasAudioHardware = true;

        private double previousSpeedRatio = 1;

        private RecordingViewModel lastPlayedRecording;

        private TimeSpan? openPosition;

        private DateTime? previousEndTime;

        private double requestedSpeedRatio;

        private bool renderAudio = true;

        private bool useDewarpingTransform;

        private Vector3D lensProfileNormalized;

        private TiltOrientation tiltOrientation;

        private string lastSource;

        private bool isScrubbing;

        private bool streamIsStarting;

        private CancellationTokenSource startstreamCancellationTokenSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackViewFrameControl"/> class.
        /// </summary>
        public PlaybackViewFrameControl()
        {
            InformationOverlayModel = ServiceLocator.Get<Func<IInformationOverlayModel>>().Invoke();

            InformationOverlayModel.IsEnabled = true;
            InformationOverlayModel.IsWarningBehaviorEnabled = false;
            InformationOverlayModel.ShowRequestedQualityLevel = false;

            this.scrubbingService = ServiceLocator.Get<IScrubbingService>();

            this.ScrubbingViewModel = new ScrubbingOverlayControlViewModel(this.scrubbingService);

            InitializeComponent();

            this.clockStateHandler = HandleClockStateChanged;
            this.clockBufferingHandler = HandleClockBuffering;
            this.clockTickHandler = HandleClockTick;
            this.reportMediaHandler = HandleClockReportMediaPosition;
            this.speedRatioHandler = Clock_SpeedRatioChanged;
            this.streamErrorHandler = HandleClockStreamError;
            this.recordingsAuditLog = ServiceLocator.Get<IPlaybackAuditLog>();
            this.serverInformationService = ServiceLocator.Get<IServerInformationService>();
            this.saveSnapshotService = ServiceLocator.Get<ISaveSnapshotService>();
            this.renderingClientSettings = ServiceLocator.Get<IRenderingClientSettings>();
            this.recordingClientSettings = ServiceLocator.Get<IRecordingClientSettings>();
            this.renderWindowService = ServiceLocator.Get<IRenderWindowService>();
            this.displayAdapterService = ServiceLocator.Get<IDisplayAdapterService>();
            this.remoteDesktopService = ServiceLocator.Get<IRemoteDesktopService>();
            // When the remote desktop service invokes this action, the current recording is closed
            // and reopened at its current position.
            this.remoteDesktopService.RestoreAction = () =>
            {
                RefreshAsync().FailOnFaulted();
            };

            this.mediaStreamUriService = ServiceLocator.Get<IMediaStreamUriService>();
            this.mediaServerSessionService = ServiceLocator.Get<IMediaServerSessionService>();
            this.cacheService = ServiceLocator.Get<ICacheService>();
            this.licenseSubscriptionService = ServiceLocator.Get<ILicenseSubscriptionService>();

            showBufferTimer = new DispatcherTimer();
            showBufferTimer.Tick += ShowBuffering;
            showBufferTimer.Interval = TimeSpan.FromMilliseconds(800);
            showBufferTimer.Stop();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="PlaybackViewFrameControl"/> class.
        /// </summary>
        ~PlaybackViewFrameControl()
        {
            showBufferTimer.Tick -= ShowBuffering;
        }

        /// <summary>
        /// Gets or sets a value indicating whether streaming is paused.
        /// </summary>
        /// <value>
        /// A value indicating whether streaming is paused.
        /// </value>
        public bool IsStreamingPaused
        {
            get
            {
                return false;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets a value representing the child view frame control.
        /// </summary>
        /// <value>
        /// The child view frame control.
        /// </value>
        public IViewFrameControl ChildViewFrameControl
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the Stream Controller.
        /// </summary>
        public IStreamController StreamController
        {
            get
            {
                return (IStreamController)GetValue(StreamControllerProperty);
            }

            set
            {
                // Handlers are removed from the old controller before the new one is wired, so a
                // closed controller cannot call back into this frame. Setting the dependency
                // property with SetValue directly would skip this wiring.
                var oldValue = (IStreamController)GetValue(StreamControllerProperty);
                if (oldValue != null)
                {
                    oldValue.MediaEnded -= HandleMediaEnded;
                    oldValue.GraphError -= HandleGraphError;
                    oldValue.FrameStepCompleted -= HandleFrameStepCompleted;
                    oldValue.SourceFilterReconnectionFailed -= OnSourceFilterReconnectionFailed;
                    oldValue.DeviceReinitializationFailed -= OnDeviceReinitializationFailed;
                    oldValue.BufferingChanged -= OnBufferingChanged;
                }

                if (value != null)
                {
                    value.MediaEnded += HandleMediaEnded;
                    value.GraphError += HandleGraphError;
                    value.FrameStepCompleted += HandleFrameStepCompleted;
                    value.SourceFilterReconnectionFailed += OnSourceFilterReconnectionFailed;
                    value.DeviceReinitializationFailed += OnDeviceReinitializationFailed;
                    value.BufferingChanged += OnBufferingChanged;
                }

                this.remoteDesktopService.StreamController = value;

                if (InformationOverlayModel != null)
                {
                    InformationOverlayModel.StreamController = value;
                }

                SetValue(StreamControllerProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the information overlay model.
        /// </summary>
        public IInformationOverlayModel InformationOverlayModel
        {
            get
            {
                return (IInformationOverlayModel)GetValue(InformationOverlayModelProperty);
            }

            set
            {
                SetValue(InformationOverlayModelProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value representing the Render Surface Id.
        /// </summary>
        public RenderSurfaceId RenderSurfaceId
        {
            get
            {
                return (RenderSurfaceId)GetValue(RenderSurfaceIdProperty);
            }

            set
            {
                SetValue(RenderSurfaceIdProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the volume for the video, relative to any other video.
        /// </summary>
        /// <value>
        /// The volume.
        /// </value>
        public double Volume
        {
            get
            {
                return (double)GetValue(VolumeProperty);
            }

            set
            {
                SetValue(VolumeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value representing whether the audio is muted.
        /// </summary>
        /// <value>
        /// The is muted.
        /// </value>
        public bool IsMuted
        {
            get
            {
                return (bool)GetValue(IsMutedProperty);
            }

            set
            {
                SetValue(IsMutedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value representing the play state of the video frame.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }

            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the playback view frame.
        /// </summary>
        /// <value>
        /// The playback view frame.
        /// </value>
        public PlaybackViewFrame PlaybackViewFrame
        {
            get
            {
                return (PlaybackViewFrame)GetValue(PlaybackViewFrameProperty);
            }

            set
            {
                SetValue(PlaybackViewFrameProperty, value);
            }
        }

        /// <summary>
        /// Gets a func that is used to retrieve and return the stream's dewarp controller.
        /// </summary>
        /// <value>
        /// The func that is used to retrieve and return the stream's dewarp controller.
        /// </value>
        public Func<IDewarpController> GetDewarpingTransformFunc
        {
            get
            {
                return GetDewarpingTransform;
            }
        }

        /// <summary>
        /// Gets or sets the current recording.
        /// </summary>
        /// <value>
        /// The recording.
        /// </value>
        public RecordingViewModel CurrentRecording
        {
            get
            {
                return (RecordingViewModel)GetValue(CurrentRecordingProperty);
            }

            set
            {
                SetValue(CurrentRecordingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is video stream opened.
        /// </summary>
        /// <value>
        /// A value indicating whether this instance is video stream opened.
        /// </value>
        public bool IsVideoStreamOpened
        {
            get
            {
                return (bool)GetValue(IsVideoStreamOpenedProperty);
            }

            set
            {
                SetValue(IsVideoStreamOpenedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the scrubbing view model.
        /// </summary>
        /// <value>
        /// The scrubbing view model.
        /// </value>
        public ScrubbingOverlayControlViewModel ScrubbingViewModel
        {
            get
            {
                return (ScrubbingOverlayControlViewModel)GetValue(ScrubbingViewModelProperty);
            }

            set
            {
                SetValue(ScrubbingViewModelProperty, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether an error has occurred.
        /// </summary>
        /// <value>
        /// A value indicating whether an error has occurred.
        /// </value>
        public bool ErrorHasOccurred { get; private set; }

        /// <summary>
        /// Gets or sets the state of the graph.
        /// </summary>
        /// <value>
        /// The state of the graph.
        /// </value>
        public FilterGraphState GraphState
        {
            get
            {
                return (FilterGraphState)GetValue(GraphStateProperty);
            }

            set
            {
                SetValue(GraphStateProperty, value);
                log.Trace($"Graph state set to: {value}");
            }
        }

        /// <summary>
        /// Can the bitmap capture action take a snapshot.
        /// </summary>
        /// <returns>
        /// Yes or no.
        /// </returns>
        public bool CanTakeSnapshot()
        {
            var state = StreamController?.GraphState;
            // Snapshots are allowed only when the graph is stopped, paused or playing, and the
            // camera does not forbid them.
            if (state != FilterGraphState.Stopped && state != FilterGraphState.Paused && state != FilterGraphState.Playing)
            {
                log.Debug("CanTakeSnapshot - False, state is {0}", state);
                return false;
            }

            var hasPrivilegesForSnapshot = HasPrivilegesForSnapshot();
            log.Debug($"CanTakeSnapshot - {hasPrivilegesForSnapshot}");
            return hasPrivilegesForSnapshot;
        }

        /// <summary>
        /// The take bitmap snapshot of the video playing of the camera surrounding this view.
        /// </summary>
        public void TakeSnapshot(bool openFolder)
        {
            log.Info("ControlEvent - Take snapshot in playback");
            this.saveSnapshotService.TakeSnapshot(Window.GetWindow(this), this.PlaybackViewFrame.CameraRecordings.Camera.Name, this.PlaybackViewFrame.Clock.Position.ToLocalTime(), this.StreamController, openFolder);
        }

        /// <summary>
        /// Initialize the view frame.
        /// </summary>
        public void InitViewFrame()
        {
        }

        private bool HasPrivilegesForSnapshot()
        {
            var camera = this.cacheService.GetCache<ICameraCache>(PlaybackViewFrame.ServerId).FindById(new CameraId(PlaybackViewFrame.CameraId, PlaybackViewFrame.ServerId));
            return !camera.UserPrivileges.IsSnapshotPrevented;
        }

        /// <summary>
        /// When the playback view frame control is loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private void HandlePlaybackViewFrameControlLoaded(object sender, RoutedEventArgs e)
        {
            // DataContext must be a ViewFrameViewModel whose ViewFrame is a PlaybackViewFrame;
            // otherwise the casts throw.
            var viewModel = (ViewFrameViewModel)DataContext;
            // The view model switches the connection off when it unloads, so each visit switches it on again.
            Telvonex.UI.Mvvm.ViewServiceBehaviors.SetIsConnectedToViewModel(this, true);
            PlaybackViewFrame = (PlaybackViewFrame)viewModel.ViewFrame;
            ScrubbingViewModel.CameraId = PlaybackViewFrame.CameraId;

            // Clock events are subscribed only when the server is known. Unloaded unsubscribes
            // under the same isConnected flag, so the flag must not change while loaded.
            isConnected = serverInformationService.Contains(PlaybackViewFrame.ServerId);
            remoteDesktopService.SubscribeToEvents();

            if (!isConnected)
            {
                TextBlockStatus.Text = Properties.Resources.CameraVideoControl_MissingServer;
                TextBlockStatus.Visibility = Visibility.Visible;
            }
            else
            {
                TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_NoRecording;
                PlaybackViewFrame.InitializePlaybackVolumeSetting();
                PlaybackViewFrame.Clock.StateChanged += this.clockStateHandler;
                PlaybackViewFrame.Clock.Buffering += this.clockBufferingHandler;
                PlaybackViewFrame.Clock.Tick += this.clockTickHandler;
                PlaybackViewFrame.Clock.ReportMediaPosition += this.reportMediaHandler;
                PlaybackViewFrame.Clock.SpeedRatioChanged += this.speedRatioHandler;
                PlaybackViewFrame.Clock.StreamError += streamErrorHandler;
                PlaybackViewFrame.Clock.StepRequested += HandleClockStepRequested;
            }

            this.scrubbingService.ScrubbingStateChanged += this.OnScrubbingStateChanged;
        }

        /// <summary>
        /// When the playback view frame control is unloaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private void HandlePlaybackViewFrameControlUnloaded(object sender, RoutedEventArgs e)
        {
            // Stopped playback is audited first, while the clock position and the current
            // recording are still set.
            recordingsAuditLog.AuditLogPlaybackStopped(CurrentRecording, lastPlayedRecording, PlaybackViewFrame.Clock.Position);
            remoteDesktopService.UnsubscribeToEvents();

            if (isConnected)
            {
                PlaybackViewFrame.Clock.StateChanged -= this.clockStateHandler;
                PlaybackViewFrame.Clock.Buffering -= this.clockBufferingHandler;
                PlaybackViewFrame.Clock.Tick -= this.clockTickHandler;
                PlaybackViewFrame.Clock.ReportMediaPosition -= this.reportMediaHandler;
                PlaybackViewFrame.Clock.SpeedRatioChanged -= this.speedRatioHandler;
                PlaybackViewFrame.Clock.StreamError -= streamErrorHandler;
                PlaybackViewFrame.Clock.StepRequested -= HandleClockStepRequested;

                this.Stop(Properties.Resources.Stream_AudioVideo_NoRecording);
            }

            this.scrubbingService.ScrubbingStateChanged -= this.OnScrubbingStateChanged;

            IsVideoStreamOpened = false;

            // Cancelling the pending start makes a queued StartStreamAsync exit, and the field is
            // reset before the controller is closed.
            startstreamCancellationTokenSource?.Cancel();
            startstreamCancellationTokenSource?.Dispose();
            startstreamCancellationTokenSource = null;

            lock (streamControllerLock)
            {
                if (StreamController != null)
                {
                    StreamController.Close();
                    StreamController = null;
                    Log.Debug("Closed StreamController.");
                }
            }
        }

        private void HandleFrameStepCompleted(object sender, FrameStepCompletedEventArgs e)
        {
            if (CurrentRecording != null)
            {
                // The controller position is an offset into the recording, so the recording's
                // start time is added to get the absolute time.
                var position = CurrentRecording.StartTime + StreamController.Position;
                PlaybackViewFrame.Clock.StepHasCompleted(PlaybackViewFrame, position);
            }
        }

        /// <summary>
        /// Starts the stream async.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="position">The position.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>
        /// The start stream task.
        /// </returns>
        private async Task StartStreamAsync(string source, TimeSpan position, CancellationToken ct)
        {
            if (!IsLoaded)
            {
                log.Warn("Control is no longer loaded, aborting start stream");
                streamIsStarting = false;

                return;
            }

            if (RenderSurfaceId == null)
            {
                log.Warn("RenderSurfaceId was null, aborting start stream");
                streamIsStarting = false;
                return;
            }

            if (ct.IsCancellationRequested)
            {
                streamIsStarting = false;

                return;
            }

            try
            {
                // Any previous controller is closed before opening a new one, because the render
                // window service handles only one open stream at a time.
                lock (streamControllerLock)
                {
                    if (StreamController != null)
                    {
                        StreamController.Close();
                        StreamController = null;
                        Log.Debug("Closed StreamController.");
                    }
                }

                lastSource = source;
                log.Debug($"Render stream from {GetUriForLogging(source)}");

                var startStreamTask = this.renderWindowService.OpenStreamAsync(RenderSurfaceId, this.GetStreamConfiguration(source, position), ct);
                var newStreamController = await startStreamTask;
                Log.Debug("Created new StreamController.");
                if (newStreamController == null)
                {
                    streamIsStarting = false;
                    Log.Debug("StreamController is null just after creation. Returning.");

                    return;
                }

                // This is assigned through the property so that event handlers, the remote desktop
                // service and the overlay model are rewired. Volume and mute then follow the
                // current selection.
                lock (streamControllerLock)
                {
                    this.StreamController = newStreamController;
                    this.UpdateAudioProperties(IsSelected);
                }

                // The remaining steps touch dependency properties and UI. The controller may have
                // been closed or the start cancelled while the open was awaited, so both are
                // checked again.
                Dispatcher.Invoke(() =>
                {
                    if (ct.IsCancellationRequested || StreamController == null)
                    {
                        return;
                    }

                    openPosition = null;
                    log.Debug($"Setting speed ratio: {PlaybackViewFrame.Clock.SpeedRatio}");
                    // The stream configuration carries no speed, so the clock's current ratio is
                    // applied after the open.
                    StreamController.PlaybackRate = PlaybackViewFrame.Clock.SpeedRatio;
                    HandleAcsVideoMediaOpened();
                });

                log.Debug("Changed recording");
            }
            catch (MediaStreamException mediaStreamException)
            {
                streamIsStarting = false;
                Dispatcher.Invoke(() =>
                {
                    HandleAcsVideoFailedAsync(mediaStreamException).FailOnFaulted();
                });
            }
            catch (InvalidOperationException ex)
            {
                log.Error($"TelvonexVideoElement threw an exception: {ex}");
                Dispatcher.Invoke(() =>
                {
                    PlaybackViewFrame.Clock.BufferingEnded(this);
                    if (!ErrorHasOccurred)
                    {
                        TextBlockStatus.Text = Properties.Resources.Views_PlaybackFailed;
                        TextBlockStatus.Visibility = Visibility.Visible;
                    }
                });
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Other non-fatal exceptions are swallowed only when the start was cancelled.
                // Otherwise they propagate to the caller.
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                throw;
            }
            finally
            {
                // The flag is cleared on every path that reaches the try, including failures.
                streamIsStarting = false;
            }
        }

        /// <summary>
        /// Gets the stream configuration.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="initialPosition">The initial position.</param>
        /// <returns>Returns the <see cref="StreamConfiguration"/> for the given parameters.</returns>
        private StreamConfiguration GetStreamConfiguration(string source, TimeSpan initialPosition)
        {
            var displayAdapterInformation = new DisplayAdapterInformation(this.renderingClientSettings.SelectedDisplayAdapter.DeviceId, this.renderingClientSettings.SelectedDisplayAdapter.DeviceIndex, this.renderingClientSettings.SelectedDisplayAdapter.Description);
            var hardwareDecodingMode = this.renderingClientSettings.HardwareDecodingMode;
            var renderMode = renderingClientSettings.RenderMode;

            var decoderConfiguration = new DecoderConfiguration(displayAdapterInformation, GetH264QualityMode(), hardwareDecodingMode, this.renderingClientSettings.HardwareDecoderPixelRateLimit, false);
            var rendererConfiguration = new RendererConfiguration(FillMode.Uniform, Telvonex.MediaStreaming.Codecs.MatrixCoefficient.BT601, renderMode);

            var videoTransformConfiguration = useDewarpingTransform
                ? new VideoTransformConfiguration(new DewarpConfiguration(tiltOrientation, lensProfileNormalized, false))
                : VideoTransformConfiguration.NoVideoTransform;

            return new StreamConfiguration(renderAudio, initialPosition, new SourceFilterConfiguration(source), decoderConfiguration, videoTransformConfiguration, rendererConfiguration);
        }

        /// <summary>
        /// Handles the media opened.
        /// </summary>
        private void HandleAcsVideoMediaOpened()
        {
            log.Info("Media Opened ({0}, {1}).", GetUriForLogging(StreamController.Source), PlaybackViewFrame.CameraRecordings.Camera.Name);

            // This releases the buffering hold taken in StartRecordingAsync.
            PlaybackViewFrame.Clock.BufferingEnded(this);
            // The new stream follows the shared clock: it stays paused if the clock is paused or
            // any frame is still buffering.
            if (PlaybackViewFrame.Clock.IsPaused || PlaybackViewFrame.Clock.IsBuffering)
            {
                log.Debug("IStreamController Pause");
                StreamController.Pause();
            }
            else
            {
                log.Debug("IStreamController Play");
                StreamController.Play();
            }

            var playbackViewFrameViewModel = (PlaybackViewFrameViewModel)DataContext;
            playbackViewFrameViewModel.IsRecordingVisible = true;
            TextBlockStatus.Visibility = PlaybackViewFrame.Clock.IsBuffering ? Visibility.Visible : Visibility.Collapsed;

            // this is needed to refresh view collection bindings
            IsVideoStreamOpened = false;
            IsVideoStreamOpened = true;
        }

        /// <summary>
        /// Handles the media failed.
        /// </summary>
        /// <param name="mediaStreamException">The media stream exception.</param>
        private async Task HandleAcsVideoFailedAsync(MediaStreamException mediaStreamException)
        {
            var category = mediaStreamException.Category;
            var hresult = mediaStreamException.HResult;
            // A filter error with HResult 2 is treated as the stream being closed before it
            // opened. Nothing is audited, stopped or shown.
            if (category == MediaStreamErrorCategory.DirectShow &&
                hresult == 2)
            {
                log.Info("The recording was stopped/closed/finished before it was opened.");
                return;
            }

            log.Warn("Media Failed ({0}), {1}.", lastSource, mediaStreamException);

            // On failure the shared clock is paused and this frame's buffering hold is released,
            // so the other frames are not left waiting on it.
            recordingsAuditLog.AuditLogPlaybackStopped(CurrentRecording, lastPlayedRecording, PlaybackViewFrame.Clock.Position);
            Stop(Properties.Resources.Stream_AudioVideo_NoRecording);

            PlaybackViewFrame.Clock.Pause();
            PlaybackViewFrame.Clock.BufferingEnded(this);

            // The category and HResult pairs below map to specific status messages. Any other
            // failure shows the generic text unless a stream error message is already displayed.
            if (mediaStreamException.Category == MediaStreamErrorCategory.SourceFilter &&
                mediaStreamException.HResult == -2147221164)
            {
                log.Error("Decoders are missing");

                SetMissingDecodersTextBlock();
            }
            else if (category == MediaStreamErrorCategory.Renderer &&
                (hresult == -2147221164 ||
                 hresult == -2147220877))
            {
                log.Error("VMR not available, assuming insufficient driver capabilities.");
                TextBlockStatus.Text = Properties.Resources.CameraVideoControl_RemoteDesktop;
            }
            else if (mediaStreamException.Category == MediaStreamErrorCategory.DirectShow &&
                hresult == 1)
            {
                log.Error("No hardware acceleration available, assuming remote desktop.");
                TextBlockStatus.Text = Properties.Resources.CameraVideoControl_RemoteDesktop;
            }
            else if (mediaStreamException.Category == MediaStreamErrorCategory.SourceFilter
                && hresult == -2147220906)
            {
                // This marks the audio hardware as missing. Every later open in this control then
                // renders no audio, because renderAudio requires hasAudioHardware.
                hasAudioHardware = false;

                await StartRecordingAsync(CurrentRecording, openPosition.Value);
            }
            else if (!this.ErrorHasOccurred)
            {
                TextBlockStatus.Text = Properties.Resources.Views_PlaybackFailed;
            }
        }

        /// <summary>
        /// Handles the media ended.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        private void HandleMediaEnded(object sender, EventArgs e)
        {
            log.Info("Media Ended ({0}, {1}) at {2}.", StreamController?.Source, PlaybackViewFrame.CameraRecordings.Camera.Name, StreamController?.Position);

            if (CurrentRecording != null)
            {
                log.Debug(
                    "Media Ended - End time is {0:yyyy-MM-dd HH:mm:ss.fffffff}, should end at {1:yyyy-MM-dd HH:mm:ss.fffffff}",
                    CurrentRecording.StartTime + StreamController?.Position ?? DateTime.MinValue, CurrentRecording.EndTime);
                // The end time is kept so the next position report tells the clock once that this
                // recording ended.
                previousEndTime = CurrentRecording.EndTime;
                CurrentRecording = null;
            }

            Stop(Properties.Resources.Stream_AudioVideo_NoRecording);
        }

        /// <summary>
        /// When a media failed is encountered.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private void HandleGraphError(object sender, GraphErrorEventArgs e)
        {
            Telvonex.Core.Logging.Log.Warn("GraphError in StreamController, EventCode: {0}, ErrorCode: {1}", e.EventCode, e.ErrorCode);

            // Only this error combination pauses the shared clock and stops the frame. All other
            // graph errors are only logged.
            if (e.EventCode == GraphEventCode.ErrorAbort && e.ErrorCode == 1)
            {
                PlaybackViewFrame.Clock.Pause();
                Stop(Properties.Resources.Stream_AudioVideo_CommunicationFailed);
            }
        }

        /// <summary>
        /// Sets the text to missing decoders.
        /// </summary>
        private void SetMissingDecodersTextBlock()
        {
            log.Info("Setting missing decoders TextBlock");
            TextBlockStatus.Text = Properties.Resources.CameraVideoControl_MissingDecoders;
            TextBlockStatus.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Stop and clear viewframe.
        /// </summary>
        /// <param name="message">The message.</param>
        private void Stop(string message)
        {
            lock (streamControllerLock)
            {
                if (StreamController != null)
                {
                    StreamController.Close();
                    StreamController = null;
                    Log.Debug("Closed StreamController.");
                }
            }

            log.Debug("Stop()");

            GraphState = FilterGraphState.Stopped;

            // A message from a stream or permission error is not overwritten by the generic stop
            // text.
            if (!ErrorHasOccurred)
            {
                TextBlockStatus.Text = message;
                TextBlockStatus.Visibility = Visibility.Visible;
            }

            TextBlockDigitalSignature.Visibility = Visibility.Collapsed;
        }

        private void OnScrubbingStateChanged(object sender, ScrubbingStateEventArgs e)
        {
            this.isScrubbing = e.IsScrubbing;

            if (this.isScrubbing)
            {
                // Status text is hidden while scrubbing. ShowBuffering also keeps it hidden during
                // scrubbing.
                this.TextBlockStatus.Visibility = Visibility.Collapsed;
            }
        }

        private void HandleClockStreamError(object sender, StreamErrorEventArgs e)
        {
            // Stream errors are raised for every camera, so only errors for this frame's camera
            // are handled here. Setting ErrorHasOccurred stops later generic messages from
            // replacing this one until the next StartRecordingAsync clears it.
            if (e.Recording.Camera.Id == PlaybackViewFrame.CameraRecordings.Camera.Id)
            {
                ErrorHasOccurred = true;

                switch (e.StreamError)
                {
                    case StreamErrorCode.AuthorizationFailed:
                        TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_AuthorizatonFailed;
                        break;

                    case StreamErrorCode.CameraNotFound:
                        TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_CameraNotFound;
                        break;

                    case StreamErrorCode.CommunicationError:
                        TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_CommunicationFailed;
                        break;

                    case StreamErrorCode.RecordingNotFound:
                        TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_RecordingNotFound;
                        break;

                    case StreamErrorCode.Timeout:
                        TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_Timeout;
                        break;

                    case StreamErrorCode.MissingFile:
                        TextBlockStatus.Text = Properties.Resources.MissingPart;
                        break;

                    case StreamErrorCode.OutOfMemory:
                        TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_OutOfMemory;
                        break;

                    case StreamErrorCode.BufferWriteError:
                        TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_BufferWriteError;
                        break;
                    case StreamErrorCode.VideoChannelNotLicensed:
                        TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_CameraNotLicensed;
                        break;

                    default:
                        TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_UnknownError;
                        break;
                }

                TextBlockStatus.Visibility = Visibility.Visible;
            }
        }

        private void Clock_SpeedRatioChanged(object sender, SpeedRatioChangedEventArgs e)
        {
            HandleSpeedRatioChangedAsync(e).FailOnFaulted();
        }

        private async Task HandleSpeedRatioChangedAsync(SpeedRatioChangedEventArgs e)
        {
            if (StreamController == null)
            {
                return;
            }

            if (CurrentRecording != null)
            {
                log.Debug($"Previous speed ratio: {previousSpeedRatio}");
                // Both checks must read previousSpeedRatio before it is overwritten on the next
                // line. The field is updated even when no restart follows.
                var requiresRestart = HasAudioRenderingChanged(e) || HasFrameRateLimitChanged(e, previousSpeedRatio);
                previousSpeedRatio = e.SpeedRatio;

                if (requiresRestart)
                {
                    // While a stream is still opening, openPosition holds the requested start and
                    // is used in place of the controller's position. It is cleared only once the
                    // open has succeeded.
                    await StartRecordingAsync(CurrentRecording, openPosition ?? StreamController.Position);
                    return;
                }
            }

            log.Debug($"Setting speed ratio: {e.SpeedRatio}");
            StreamController.PlaybackRate = e.SpeedRatio;
        }

        private static bool HasFrameRateLimitChanged(SpeedRatioChangedEventArgs e, double previousSpeedRatio)
        {
            // A restart is needed when the ratio changes and either the old or the new ratio is
            // above 1. For example, 1 to 2 and 2 to 4 restart, but 1 to 0.5 and 0.5 to 0.25 do
            // not. The restart fetches a new playback URI whose frame and data rate limits are
            // computed again from the clock's requested speed ratio.
            return previousSpeedRatio != e.SpeedRatio && (previousSpeedRatio > 1 || e.SpeedRatio > 1);
        }

        private bool HasAudioRenderingChanged(SpeedRatioChangedEventArgs e)
        {
            // Audio is rendered only at speed 1 (see StartRecordingAsync). RenderAudio is fixed in
            // the configuration when the stream opens, so moving to or from speed 1 on a recording
            // with audio needs a reopen.
            return CurrentRecording.Recording.HasAudio && ((StreamController.Configuration.RenderAudio && e.SpeedRatio != 1) ||
                                                 (!this.StreamController.Configuration.RenderAudio && e.SpeedRatio == 1));
        }

        private void HandleClockReportMediaPosition(object sender, ReportMediaPositionEventArgs e)
        {
            // The stream is still opening, so the requested start offset is reported.
            if (CurrentRecording != null && StreamController == null)
            {
                e.ReportPosition(PlaybackViewFrame, CurrentRecording, openPosition ?? TimeSpan.Zero);
            }
            else if (CurrentRecording != null)
            {
                // This keeps the GraphState dependency property, which the QA text block shows, in
                // step with the controller.
                if (GraphState != StreamController.GraphState)
                {
                    log.Debug("GraphState out of sync");
                    GraphState = StreamController.GraphState;
                }

                switch (StreamController.GraphState)
                {
                    case FilterGraphState.Stopped:
                    case FilterGraphState.Paused:
                    case FilterGraphState.Playing:
                        e.ReportPosition(PlaybackViewFrame, CurrentRecording, StreamController.Position);
                        break;

                    // While waiting, the controller position is not reported; the requested start
                    // is reported instead.
                    case FilterGraphState.Opening:
                        e.ReportPosition(PlaybackViewFrame, CurrentRecording, openPosition ?? TimeSpan.Zero);
                        break;
                }
            }
            else if (previousEndTime.HasValue)
            {
                e.ReportRecordingEnd(PlaybackViewFrame, previousEndTime.Value);
                previousEndTime = null;
            }
        }

        /// <summary>
        /// Handles the clock step requested event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        private void HandleClockStepRequested(object sender, StepEventArgs e)
        {
            // A step is applied only when it targets this frame, a recording is current, and the
            // graph is paused. Otherwise the request is ignored.
            if (Equals(e.ViewFrame, PlaybackViewFrame) && CurrentRecording != null && StreamController?.GraphState == FilterGraphState.Paused)
            {
                log.Debug($"IStreamController Step {e.Frames}");
                StreamController.Step(e.Frames);
            }
        }

        private void HandleClockTick(object sender, TickEventArgs e)
        {
            HandleClockTickAsync(e).FailOnFaulted();
        }

        private async Task HandleClockTickAsync(TickEventArgs e)
        {
            log.Trace($"Clock_Tick for position {e.Position}");

            // Ticks are handled only while the clock is playing or paused.
            if (!PlaybackViewFrame.Clock.IsPlaying && !PlaybackViewFrame.Clock.IsPaused)
            {
                log.Debug("Ignoring tick, since clock is {0}.", PlaybackViewFrame.Clock.State);
                return;
            }

            ScheduledRecording targetRecording = null;
            if (e.Recordings != null)
            {
                // If several scheduled recordings match this camera, the last one in the list
                // wins.
                foreach (var recording in e.Recordings)
                {
                    if (recording.Recording.Camera.Id == PlaybackViewFrame.CameraRecordings.Camera.Id)
                    {
                        log.Info("Clock_Tick - Target recording is {0}.", recording.Recording.SequenceId);
                        targetRecording = recording;
                    }
                }
            }

            if (e.IsContinuous)
            {
                await HandleContinuousClockTickAsync(targetRecording, e.Position);
            }
            else
            {
                await HandleNonContinuousClockTickAsync(targetRecording, e.Position);
            }

            // This is updated after the tick has been handled, so GetChangedFrom during this tick
            // still sees the previously played recording.
            if (targetRecording != null)
            {
                lastPlayedRecording = targetRecording.Recording;
            }
        }

        private async Task HandleNonContinuousClockTickAsync(ScheduledRecording targetRecording, DateTime tickPosition)
        {
            await Telvonex.Core.Logging.Log.Context(async () =>
            {
                log.Debug($"Handle non-continuous clock tick {tickPosition}");

                if (targetRecording != null)
                {
                    var position = CalculateRecordingPosition(tickPosition, targetRecording.Recording.StartTime);
                    log.Trace($"CurrentRecording.SequenceId: {CurrentRecording?.SequenceId}");

                    // The open stream is kept and only seeked when all of these hold: it is the
                    // same sequence, the tick lies strictly between the recording's start and end,
                    // and the requested speed ratio is unchanged since the open. The last rule
                    // matters because the URI's rate limits were computed from that ratio. A tick
                    // exactly at the start or end time reopens the stream.
                    if (StreamController != null && StreamController.GraphState != FilterGraphState.Closed &&
                        CurrentRecording != null && targetRecording.Recording.SequenceId == CurrentRecording?.SequenceId &&
                        tickPosition > CurrentRecording.StartTime && tickPosition < CurrentRecording.EndTime &&
                        PlaybackViewFrame.Clock.RequestedSpeedRatio == requestedSpeedRatio)
                    {
                        // Already at the target offset, so no seek and no audit entry are made.
                        if (StreamController.Position == position)
                        {
                            return;
                        }

                        recordingsAuditLog.AuditLogPlaybackChanged(
                            targetRecording.Recording.Camera.ServerId,
                            targetRecording.Recording.Camera.Name,
                            targetRecording.Recording.StartTime + StreamController.Position,
                            targetRecording.Recording.StartTime + position);

                        log.Info("Changing position to {0} {1} from {2}.", position, PlaybackViewFrame.Clock.State, StreamController.Position);
                        log.Debug($"IStreamController set Position: {position}");

                        StreamController.Position = position;
                        StreamController.RepaintVideo();
                        return;
                    }

                    log.Debug("Start new recording at position {0}", position);
                    await StartRecordingAsync(targetRecording.Recording, position);
                    // Start audits give absolute times: the recording's start time plus the seek
                    // offset.
                    recordingsAuditLog.AuditLogStart(targetRecording, GetChangedFrom(targetRecording) + position, targetRecording.Recording.StartTime + position);
                }
                else
                {
                    // No recording exists for this camera at the tick position, so the frame is
                    // cleared.
                    CurrentRecording = null;
                    Stop(Properties.Resources.Stream_AudioVideo_NoRecording);
                }
            });
        }

        private Task HandleContinuousClockTickAsync(ScheduledRecording targetRecording, DateTime tickPosition)
        {
            if (targetRecording != null)
            {
                return Telvonex.Core.Logging.Log.Context(async () =>
                {
                    log.Debug("Start next recording");

                    // A new recording starts from its beginning. Only a continuation resumes at
                    // the offset of the tick within it.
                    var position = TimeSpan.Zero;
                    if (targetRecording.IsContinuation)
                    {
                        position = CalculateRecordingPosition(tickPosition, targetRecording.Recording.StartTime);
                    }

                    // This is captured before the start, because StartRecordingAsync replaces
                    // CurrentRecording. A start is audited only when nothing was playing and the
                    // recording is not a continuation.
                    var tempRecording = CurrentRecording;
                    await StartRecordingAsync(targetRecording.Recording, position);

                    if (tempRecording == null && !targetRecording.IsContinuation)
                    {
                        recordingsAuditLog.AuditLogStart(targetRecording, GetChangedFrom(targetRecording), GetChangedTo(targetRecording));
                    }
                });
            }

            return Task.CompletedTask;
        }

        private static DateTime GetChangedTo(ScheduledRecording targetRecording)
        {
            return targetRecording != null ? targetRecording.Recording.StartTime : DateTime.MinValue;
        }

        private DateTime GetChangedFrom(ScheduledRecording targetRecording)
        {
            return lastPlayedRecording?.Recording.StopTime ?? targetRecording.Recording.StartTime;
        }

        private static TimeSpan CalculateRecordingPosition(DateTime position, DateTime recordingStartTime)
        {
            // This gives the offset into the recording. For example, a tick at 10:00:30 with a
            // start at 10:00:00 gives 00:00:30. A tick before the start gives a negative span.
            return position - recordingStartTime;
        }

        [SuppressMessage(
            "Microsoft.StyleCop.CSharp.ReadabilityRules",
            "SA1118:ParameterMustNotSpanMultipleLines",
            Justification = "Using a dispatcher of an lambda expression")]
        private async Task StartRecordingAsync(
            RecordingViewModel targetRecording, TimeSpan position)
        {
            Parameter.RequiresNotNull(targetRecording);

            if (!ValidatePermissions(targetRecording.ServerId, targetRecording.Camera.Id))
            {
                return;
            }

            // Only one start may be in flight. Requests that arrive while a start is running are
            // dropped, not queued. The permission check above runs before the flag is set, so a
            // refused recording never sets it.
            if (streamIsStarting)
            {
                return;
            }

            streamIsStarting = true;

            string playbackUri;
            try
            {
                playbackUri = GetPlaybackUri(targetRecording);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                log.Warn($"Failed to get playback URI: {e}");
                streamIsStarting = false;
                ErrorHasOccurred = true;
                TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_CommunicationFailed;
                TextBlockStatus.Visibility = Visibility.Visible;
                return;
            }

            // This is remembered so later non-continuous ticks can tell whether the requested
            // speed changed since this open.
            requestedSpeedRatio = PlaybackViewFrame.Clock.RequestedSpeedRatio;
            CurrentRecording = targetRecording;
            previousEndTime = null;
            // This holds the requested start until the stream opens. Position reports and
            // speed-change restarts use it while no opened controller exists.
            openPosition = position;

            log.Debug("StartStream - Changing source and position");
            // Audio is opened only at normal speed and only if a previous failure has not marked
            // the audio hardware as missing.
            renderAudio = PlaybackViewFrame.Clock.SpeedRatio == 1 && hasAudioHardware;
            // This holds the shared clock in buffering for this frame until the media opens or
            // fails. Both of those paths call BufferingEnded.
            PlaybackViewFrame.Clock.BufferingStarted(this);
            // This is cleared so status messages from this new attempt are shown again.
            ErrorHasOccurred = false;
            TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_Buffering;
            TextBlockStatus.Visibility = Visibility.Visible;

            useDewarpingTransform = TryGetDewarpInitializationParameters();

            // Cancelling the previous source makes any queued StartStreamAsync for it exit at its
            // cancellation check.
            startstreamCancellationTokenSource?.Cancel();
            startstreamCancellationTokenSource?.Dispose();
            startstreamCancellationTokenSource = new CancellationTokenSource();

            // Start the video elements only when we have been told our render surface id.
            // Note: We need to be able to know when the controls are initialized to the render surface provider can set the render surface id to the initialize the view.
            if (RenderSurfaceId == null)
            {
                // This is deferred to ContextIdle so the render surface provider can assign
                // RenderSurfaceId first. The field is set to null on unload, and the null check
                // then skips the start.
                await Dispatcher.BeginInvoke(
                    DispatcherPriority.ContextIdle,
                    new Action(() =>
                    {
                        // Some time between the issuing of the invoke and the callback occuring the playback may have been released (user clicked to a different recording).
                        // Only if the source has not been changed we want to start the stream.
                        if (startstreamCancellationTokenSource != null)
                        {
                            // The token is read from the field when the throttled task runs, so it
                            // belongs to the newest start request.
                            startStreamThrottler
                                .Run(() => StartStreamAsync(playbackUri, position, startstreamCancellationTokenSource.Token))
                                .FailOnFaulted();
                        }
                    }));
            }
            else
            {
                startStreamThrottler
                    .Run(() => StartStreamAsync(playbackUri, position, startstreamCancellationTokenSource.Token))
                    .FailOnFaulted();
            }
        }

        private static bool HasPlaybackAccess(CameraModel cameraModel)
        {
            return cameraModel.UserPrivileges.HasPlaybackAccess;
        }

        private bool IsCameraLicensed(CameraModel camera, ServerId serverId)
        {
            return this.licenseSubscriptionService.IsDeviceLicensed(camera.Device.MacAddress, serverId);
        }

        private bool HandleCameraNotFound()
        {
            TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_CameraNotFound;
            TextBlockStatus.Visibility = Visibility.Visible;

            return false;
        }

        /// <summary>
        /// Validates if we have the permission to open the recording.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <param name="cameraId">The camera id.</param>
        /// <returns><see langword="true" /> is the permission validation succeeded; otherwise, <see langword="false"/>.</returns>
        private bool ValidatePermissions(ServerId serverId, int? cameraId)
        {
            if (!cameraId.HasValue)
            {
                return HandleCameraNotFound();
            }

            var camera = this.cacheService.GetCache<ICameraCache>(serverId).FindById(new CameraId(cameraId, serverId));

            if (camera == null)
            {
                return HandleCameraNotFound();
            }

            if (!HasPlaybackAccess(camera))
            {
                TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_AuthorizatonFailed;
                TextBlockStatus.Visibility = Visibility.Visible;
                return false;
            }

            if (!this.IsCameraLicensed(camera, serverId))
            {
                TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_CameraNotLicensed;
                TextBlockStatus.Visibility = Visibility.Visible;
                return false;
            }

            return true;
        }

        private string GetPlaybackUri(RecordingViewModel targetRecording)
        {
            Parameter.Requires(targetRecording.Camera.Id != null);

            if (!this.mediaServerSessionService.TryGetMediaServerSessionRecord(targetRecording.ServerId, out var mediaServerSessionRecord))
            {
                // A missing session is raised as a CommunicationException, so StartRecordingAsync
                // shows the communication failure message.
                throw new System.ServiceModel.CommunicationException("The server session entity is unavailable.");
            }

            // The position goes to the player through the stream configuration. A server database recording is
            // named by its sequence id as a plain number (ExtendedRecordingIdParser).
            var playbackUri = this.mediaStreamUriService.GetSourceFilterPlaybackUri(
                new PlaybackRequest(
                    targetRecording.ServerId,
                    targetRecording.Camera.Id.Value,
                    targetRecording.SequenceId.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    GetDataRateLimit(),
                    GetFrameRateLimit(),
                    true,
                    false,
                    false,
                    mediaServerSessionRecord));
            return playbackUri.ToString();
        }

        private uint? GetDataRateLimit()
        {
            var playbackClockDO = PlaybackViewFrame.Clock;

            Asserter.Requires(playbackClockDO != null);

            var totalDataRateLimit = this.recordingClientSettings.TotalDataRateLimit;
            // The total data rate is shared across all stream views and scaled down by the
            // requested speed. For example, a total of 20000 at speed 2 with 4 views gives 20000 /
            // 2 / 4 = 2500 per stream. The cast to uint drops any fraction.
            return (uint)(totalDataRateLimit / playbackClockDO.RequestedSpeedRatio / playbackClockDO.NumberOfStreamViews);
        }

        private double GetFrameRateLimit()
        {
            var playbackClockDO = PlaybackViewFrame.Clock;

            Asserter.Requires(playbackClockDO != null);

            uint cameraFrameRateLimit = this.recordingClientSettings.CameraFrameRateLimit;
            uint totalFrameRateLimit = this.recordingClientSettings.TotalFrameRateLimit;

            // The per-camera limit is scaled by speed, and the total limit is scaled by speed and
            // split across views. The lower of the two wins. For example, camera 30 and total 80
            // at speed 2 with 4 views give min(30 / 2, 80 / 2 / 4) = min(15, 10) = 10.
            return Math.Min(cameraFrameRateLimit / playbackClockDO.RequestedSpeedRatio, totalFrameRateLimit / playbackClockDO.RequestedSpeedRatio / playbackClockDO.NumberOfStreamViews);
        }

        /// <summary>
        /// Tries to get the dewarping initialization parameters.
        /// </summary>
        /// <returns><see langword="true"/> if the valid dewarping initialization parameters were retrieved; otherwise <see langword="false"/>.</returns>
        private bool TryGetDewarpInitializationParameters()
        {
            var playbackViewFrameViewModel = this.DataContext as PlaybackViewFrameViewModel;
            var hasValidTransform = playbackViewFrameViewModel != null && playbackViewFrameViewModel.IsDewarpSupported;

            if (hasValidTransform)
            {
                // The radial distortion parameters are divided by the native image height, so the
                // lens profile passed to the dewarper is relative to image height rather than in
                // pixels.
                lensProfileNormalized = playbackViewFrameViewModel.RadialDistortionParameters / playbackViewFrameViewModel.NativeImageHeight;
                tiltOrientation = playbackViewFrameViewModel.TiltOrientation;
            }

            return hasValidTransform;
        }

        /// <summary>
        /// Handles changed clock states.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void HandleClockStateChanged(object sender, StateChangedEventArgs e)
        {
            if (StreamController != null && StreamController.GraphState != FilterGraphState.Closed)
            {
                // While this frame is buffering, clock state changes are ignored.
                // HandleAcsVideoMediaOpened applies the clock's state once the media opens.
                if (!PlaybackViewFrame.Clock.IsInstanceBuffering(this))
                {
                    switch (e.State)
                    {
                        case PlaybackClockState.Playing:
                            log.Info("{0} - Resuming current media.", PlaybackViewFrame.CameraRecordings.Camera.Name);
                            EnterPlayState();
                            break;

                        case PlaybackClockState.Paused:
                            log.Info("{0} - Pausing current media.", PlaybackViewFrame.CameraRecordings.Camera.Name);
                            EnterPauseState(false);
                            break;
                    }
                }
                else
                {
                    log.Info("Video is buffering, ignoring state change {0}.", e.State);
                }
            }
            else if (!ErrorHasOccurred)
            {
                TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_NoRecording;
                TextBlockStatus.Visibility = Visibility.Visible;
            }
        }

        private void HandleClockBuffering(object sender, EventArgs e)
        {
            if (StreamController != null && StreamController.GraphState != FilterGraphState.Closed)
            {
                log.Info("{0} - Other media is buffering, we pause.", PlaybackViewFrame.CameraRecordings.Camera.Name);
                // Another frame is buffering, so this one pauses for real and starts the delayed
                // buffering message.
                EnterPauseState(true);
            }
            else if (!ErrorHasOccurred)
            {
                TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_NoRecording;
                TextBlockStatus.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Update audio properties.
        /// </summary>
        /// <param name="isSelected">The is selected.</param>
        private void UpdateAudioProperties(bool isSelected)
        {
            if (StreamController == null)
            {
                return;
            }

            if (isSelected)
            {
                // Volume runs from 0 to 1 and the controller takes an integer from 0 to 100. For
                // example, 0.5 gives 50, and 0.004 rounds to 0, which also mutes.
                StreamController.Volume = (int)Math.Round(Volume * 100);
                StreamController.IsMuted = IsMuted || StreamController.Volume == 0;
            }
            else
            {
                // An unselected frame is always muted, so audio comes only from the selected
                // frame.
                StreamController.IsMuted = true;
            }
        }

        /// <summary>
        /// Enters the pause state.
        /// </summary>
        private void EnterPauseState(bool isBuffering)
        {
            // For dewarped streams a user pause does not stop the graph. It plays at
            // SimulatedPauseRate, so one second of wall time moves the media by 1e-8 s, which is
            // 10 ns. A pause caused by another frame buffering always uses a real Pause.
            if (useDewarpingTransform && !isBuffering)
            {
                log.Debug("Activating simulated pause");
                StreamController.PlaybackRate = SimulatedPauseRate;
                log.Debug("IStreamController Play");
                StreamController.Play();
            }
            else
            {
                log.Debug("IStreamController Pause");
                StreamController.Pause();
            }

            // Change GraphController state as this will not happen when paused
            GraphState = FilterGraphState.Paused;

            // The buffering text appears only after the 800 ms timer fires, so short buffering
            // does not flash the message. A user pause cancels the timer and hides the text.
            if (isBuffering)
            {
                showBufferTimer.Start();
            }
            else
            {
                this.showBufferTimer.Stop();
                TextBlockStatus.Visibility = Visibility.Collapsed;
            }
        }

        private void ShowBuffering(object sender, EventArgs e)
        {
            // The timer is one-shot. While scrubbing, the text is updated but kept hidden.
            showBufferTimer.Stop();
            TextBlockStatus.Text = Properties.Resources.Stream_AudioVideo_Buffering;

            if (!this.isScrubbing)
            {
                TextBlockStatus.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Enters the play state.
        /// </summary>
        private void EnterPlayState()
        {
            showBufferTimer.Stop();
            log.Debug("Play() - {0}", GetUriForLogging(StreamController.Source));

            // We need to first disable simulated pause and then Play to set the play state of the graph
            if (useDewarpingTransform)
            {
                log.Debug("IStreamController Pause");
                StreamController.Pause();
                StreamController.PlaybackRate = PlaybackViewFrame.Clock.SpeedRatio;
            }

            log.Debug("IStreamController Play");
            StreamController.Play();

            // Change GraphController state as this will not happen when paused
            GraphState = FilterGraphState.Playing;

            // Hide the buffering message
            TextBlockStatus.Visibility = Visibility.Collapsed;
            TextBlockDigitalSignature.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The event handler for when the user touches the view. If a context menu is open when the user touches the control, the context menu closes.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            if (this.ContextMenu != null)
            {
                this.ContextMenu.IsOpen = false;
            }
        }

        /// <summary>
        /// The event handler for when the user presses and holds a touch on the view. A context menu opens.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private void OnTouchAndHold(object sender, TouchEventArgs e)
        {
            if (this.ContextMenu != null)
            {
                this.ContextMenu.PlacementTarget = this;
                this.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Retrieves and returns the dewarp controller of the stream from the media engine.
        /// </summary>
        /// <returns>The dewarp controller of the stream; null when the stream is not dewarped.</returns>
        private IDewarpController GetDewarpingTransform()
        {
            var dewarpController = StreamController.DewarpController;
            if (dewarpController == null)
            {
                log.Warn("AVE was not able provide dewarping transform.");
            }

            return dewarpController;
        }

        /// <summary>
        /// Gets the H264 quality mode.
        /// </summary>
        /// <returns>Returns the settings quality mode.</returns>
        private H264QualityMode GetH264QualityMode()
        {
            return this.renderingClientSettings.AllowFrameDropping ? H264QualityMode.High | H264QualityMode.AllowFrameDropping : H264QualityMode.High;
        }

        /// <summary>
        /// Refresh the video feed.
        /// </summary>
        private async Task RefreshAsync()
        {
            if (StreamController == null)
            {
                return;
            }

            // The position is read before Stop closes and clears the controller.
            var position = StreamController.Position;

            Stop(Properties.Resources.Stream_AudioVideo_NoRecording);
            if (CurrentRecording != null)
            {
                await StartRecordingAsync(CurrentRecording, position);
            }
        }

        /// <summary>
        /// Called when [is selected changed].
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="args">The arguments.</param>
        private static void IsSelectedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var playbackViewFrameControl = (PlaybackViewFrameControl)dependencyObject;

            // Video is not loaded yet..
            if (playbackViewFrameControl.StreamController == null)
            {
                return;
            }

            bool newValue = (bool)args.NewValue;
            playbackViewFrameControl.UpdateAudioProperties(newValue);
        }

        /// <summary>
        /// When a source filter fails to reconnect the network source filter we attempt to refresh.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The event data.</param>
        private void OnSourceFilterReconnectionFailed(object sender, EventArgs eventArgs)
        {
            RefreshAsync().FailOnFaulted();
        }

        /// <summary>
        /// When the renderer fails to reinitialize the direct draw surface we attempt to refresh.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The event data.</param>
        private void OnDeviceReinitializationFailed(object sender, EventArgs eventArgs)
        {
            log.Warn("The renderer failed to reinitialize its device. Refreshing stream.");
            RefreshAsync().FailOnFaulted();
        }

        /// <summary>
        /// When the mute state changed.
        /// </summary>
        /// <param name="o">
        /// The object in which the property was changed.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void MuteChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var provider = (PlaybackViewFrameControl)o;
            if (provider.StreamController == null)
            {
                return;
            }

            provider.StreamController.IsMuted = (bool)e.NewValue;
        }

        /// <summary>
        /// When the volume changed.
        /// </summary>
        /// <param name="o">
        /// The object in which the property was changed.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void VolumeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var provider = (PlaybackViewFrameControl)o;
            if (provider.StreamController == null)
            {
                return;
            }

            // This uses the same scaling as UpdateAudioProperties: 0.5 gives 50. A volume that
            // rounds to 0 forces mute.
            provider.StreamController.Volume = (int)Math.Round(((double)e.NewValue) * 100);
            provider.StreamController.IsMuted = provider.StreamController.Volume == 0 || provider.IsMuted;
        }

        /// <summary>
        /// Mouse button down event to show context menu.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void PlaybackViewFrameControl_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = false;
        }

        /// <summary>
        /// Set or clear the buffering overlay depending on the event
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnBufferingChanged(object sender, BufferingChangedEventArgs e)
        {
            this.log.Debug($"Buffering changed - IsBuffering: {e.IsBuffering}");
            if (e.IsBuffering)
            {
                // Controller buffering is forwarded to the shared clock so the other frames pause
                // with this one.
                PlaybackViewFrame.Clock.BufferingStarted(this);
            }
            else
            {
                PlaybackViewFrame.Clock.BufferingEnded(this);
            }
        }

        /// <summary>
        /// Gets the url tag for obscuring encrypted URL address in logging.
        /// </summary>
        /// <param name="source">The source URL.</param>
        /// <returns>A loggable source URL.</returns>
        private static string GetUriForLogging(string source)
        {
            return UriEncryptionObscureService.GetSourceWithObscuredEncryption(source);
        }
    }
}
