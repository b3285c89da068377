/*
 * Shows live video for one camera and keeps the stream in step with the camera, its device, its
 * server and the client settings. Assigning Camera resolves serverId, shows cached and fresh
 * poster frames, subscribes to camera and device events and, once SmoothVideoViewModel is
 * initialized, calls TryStartStreaming. TryStartStreaming checks live privilege, licence and
 * accessibility and sets the status text; StreamResultAsync then builds a live view URI from the
 * media server session and quality level, and StartStreamAsync asks the view model to open it. The
 * StreamController it returns raises state and error events that drive IsVideoShowable,
 * IsShowingPosterFrame and GraphState. When opening fails or media ends, a ConnectionHandler
 * countdown starts; its expiry calls TryReconnect, which restarts the stream. ControlLoaded
 * attaches the external subscriptions and ControlUnloaded detaches them, and
 * streamCancellationTokenSource lets each new start cancel the one still pending.
 */
namespace Client.Common.UI.Controls
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Versioning;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using System.Windows.Threading;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaEngine;
    using Telvonex.MediaEngine.Dewarp;
    using Telvonex.MediaEngine.Dewarp.Data;
    using Telvonex.MediaEngine.Services.DisplayAdapter;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.MediaEngine.Streaming.Data;
    using Telvonex.MediaEngine.Streaming.Events;
    using Telvonex.MediaEngine.Stitching;
    using Telvonex.MediaStreaming.Codecs;
    using Client.Common.Cameras.Data;
    using Client.Common.LicenseHandling;
    using Client.Common.MediaStreaming;
    using Client.Common.Network;
    using Client.Common.RenderWindow;
    using Client.Common.Snapshots;
    using Client.Common.UI.Controls.LiveView;
    using Client.Common.UI.Controls.Streaming;
    using Client.Common.UI.Customization;
    using Client.Management.Common.Devices;
    using Client.LiveView.Settings;
    using Client.LiveView.Views.UI;
    using Client.Properties;
    using WindowsClientApi.Streaming.MediaStreaming;
    using WindowsClientApi.DeviceHandling.Devices;
    using RenderMode = Telvonex.MediaEngine.Streaming.Data.RenderMode;

    /// <summary>
    /// Interaction logic for CameraVideoControl.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "They are disposed")]
    public partial class CameraVideoControl
    {
        // These dependency properties serve as a general useful container for variables accessible via Xaml bindings.

        /// <summary>
        /// The dependency property for the tilt orientation state.
        /// </summary>
        public static readonly DependencyProperty TiltOrientationProperty =
            DependencyProperty.Register(
                nameof(TiltOrientation),
                typeof(TiltOrientation),
                typeof(CameraVideoControl));

        /// <summary>
        /// The dependency property for the is video showable property.
        /// </summary>
        public static readonly DependencyProperty IsVideoShowableProperty =
            DependencyProperty.Register(
                nameof(IsVideoShowable),
                typeof(bool),
                typeof(CameraVideoControl));

        /// <summary>
        /// The dependency property for the camera object to be used by the player control.
        /// </summary>
        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register(
                nameof(Camera),
                typeof(CameraModel),
                typeof(CameraVideoControl),
                new PropertyMetadata(CameraChanged));

        /// <summary>
        /// The dependency property for the video quality to be configured in player control.
        /// </summary>
        public static readonly DependencyProperty QualityLevelProperty =
            DependencyProperty.Register(
                nameof(QualityLevel),
                typeof(QualityLevel),
                typeof(CameraVideoControl),
                new PropertyMetadata(QualityLevel.HighQuality, OnQualityLevelChanged));

        /// <summary>
        /// The forced quality level dependency property.
        /// </summary>
        public static readonly DependencyProperty ForcedQualityLevelProperty =
            DependencyProperty.Register(
                nameof(ForcedQualityLevel),
                typeof(QualityLevel),
                typeof(CameraVideoControl),
                new PropertyMetadata(QualityLevel.Unknown, OnQualityLevelChanged));

        /// <summary>
        /// The dependency property for the control's volume.
        /// </summary>
        public static readonly DependencyProperty VolumeProperty =
            DependencyProperty.Register(
                nameof(Volume),
                typeof(double),
                typeof(CameraVideoControl),
                new PropertyMetadata(0.5, VolumeChanged));

        /// <summary>
        /// The dependency property for the control's mute state.
        /// </summary>
        public static readonly DependencyProperty IsMutedProperty =
            DependencyProperty.Register(
                nameof(IsMuted),
                typeof(bool),
                typeof(CameraVideoControl),
                new PropertyMetadata(false, MuteChanged));

        /// <summary>
        /// The dependency property for the video graph state.
        /// </summary>
        public static readonly DependencyProperty GraphStateProperty =
            DependencyProperty.Register(
                nameof(GraphState),
                typeof(FilterGraphState),
                typeof(CameraVideoControl),
                new PropertyMetadata(FilterGraphState.Stopped));

        /// <summary>
        /// The dependency property for the is original rotation.
        /// </summary>
        public static readonly DependencyProperty IsOriginalRotationProperty =
            DependencyProperty.Register(
                nameof(IsOriginalRotation),
                typeof(bool),
                typeof(CameraVideoControl),
                new PropertyMetadata(false, OriginalRotationChanged));

        /// <summary>
        /// Controls whether audio will be requested from the server or not.
        /// </summary>
        public static readonly DependencyProperty UseAudioIfAvailableProperty =
            DependencyProperty.Register(
                nameof(UseAudioIfAvailable),
                typeof(bool),
                typeof(CameraVideoControl),
                new PropertyMetadata(true));

        /// <summary>
        /// The is video stream opened.
        /// </summary>
        public static readonly DependencyProperty IsVideoStreamOpenedProperty =
            DependencyProperty.Register(nameof(IsVideoStreamOpened), typeof(bool), typeof(CameraVideoControl), new PropertyMetadata(false));

        /// <summary>
        /// Is camera Ptz mechanical property.
        /// </summary>
        public static readonly DependencyProperty IsMechanicalPtzUsedProperty =
            DependencyProperty.Register(nameof(IsMechanicalPtzUsed), typeof(bool), typeof(CameraVideoControl), new PropertyMetadata(false));

        /// <summary>
        /// The dependency property for <see cref="PosterFrameImageSource" />
        /// </summary>
        public static readonly DependencyProperty PosterFrameImageSourceProperty =
            DependencyProperty.Register(nameof(PosterFrameImageSource), typeof(ImageSource), typeof(CameraVideoControl));

        /// <summary>
        /// The dependency property for <see cref="StatusText" />
        /// </summary>
        public static readonly DependencyProperty StatusTextProperty =
            DependencyProperty.Register(nameof(StatusText), typeof(string), typeof(CameraVideoControl));

        /// <summary>
        /// The dependency property for the status text hyperlink command.
        /// </summary>
        public static readonly DependencyProperty StatusTextHyperlinkCommandProperty =
            DependencyProperty.Register("StatusTextHyperlinkCommand", typeof(ICommand), typeof(CameraVideoControl));

        /// <summary>
        /// The state of the dependency property <see cref="HasDecoderError"/>.
        /// </summary>
        public static readonly DependencyProperty HasDecoderErrorProperty =
            DependencyProperty.Register(
                nameof(HasDecoderError),
                typeof(bool),
                typeof(CameraVideoControl),
                new PropertyMetadata(false, HasDecoderErrorChanged));

        /// <summary>
        /// The state of the dependency property <see cref="HasVmrError"/>.
        /// </summary>
        public static readonly DependencyProperty HasVmrErrorProperty =
            DependencyProperty.Register(
                nameof(HasVmrError),
                typeof(bool),
                typeof(CameraVideoControl),
                new PropertyMetadata(false, HasVmrErrorChanged));

        /// <summary>
        /// The dependency property for <see cref="IsShowingPosterFrame" />.
        /// </summary>
        public static readonly DependencyProperty IsShowingPosterFrameProperty =
            DependencyProperty.Register(
                nameof(IsShowingPosterFrame),
                typeof(bool),
                typeof(CameraVideoControl),
                new PropertyMetadata(true));

        /// <summary>
        /// The is stream audioProperty.
        /// </summary>
        public static readonly DependencyProperty HasAudioProperty =
            DependencyProperty.Register(
                nameof(HasAudio), 
                typeof(bool), 
                typeof(CameraVideoControl),
                new FrameworkPropertyMetadata(false) {BindsTwoWayByDefault = true});

        /// <summary>
        /// The smooth video view model dependency property.
        /// </summary>
        public static readonly DependencyProperty SmoothVideoViewModelProperty =
            DependencyProperty.Register(nameof(SmoothVideoViewModel), typeof(ISmoothVideoViewModel), typeof(CameraVideoControl));

        /// <summary>
        /// The graph configuration dependency property.
        /// </summary>
        public static readonly DependencyProperty StreamControllerProperty =
            DependencyProperty.Register(
                nameof(StreamController),
                typeof(IStreamController),
                typeof(CameraVideoControl),
                new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        /// <summary>
        /// The fill mode dependency property.
        /// </summary>
        public static readonly DependencyProperty FillModeProperty =
            DependencyProperty.Register(
                nameof(FillMode),
                typeof(FillMode),
                typeof(CameraVideoControl),
                new PropertyMetadata(FillMode.Uniform, FillModeChanged));

        /// <summary>
        /// The information overlay model dependency property.
        /// </summary>
        public static readonly DependencyProperty InformationOverlayModelProperty =
            DependencyProperty.Register(
                nameof(InformationOverlayModel),
                typeof(InformationOverlayModel),
                typeof(CameraVideoControl));

        /// <summary>
        /// The enable render information overlay dependency property.
        /// </summary>
        public static readonly DependencyProperty EnableRenderInformationOverlayProperty =
            DependencyProperty.Register(
                nameof(EnableRenderInformationOverlay),
                typeof(bool),
                typeof(CameraVideoControl),
                new PropertyMetadata(EnableRenderInformationOverlayChanged));

        /// <summary>
        /// Video surface size dependency property.
        /// </summary>
        public static readonly DependencyProperty VideoSurfaceSizeProperty =
            DependencyProperty.Register(
                nameof(VideoSurfaceSize),
                typeof(Size),
                typeof(CameraVideoControl),
                new FrameworkPropertyMetadata
                {
                    DefaultValue = new Size(0, 0),
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// The lens profile dependency property.
        /// </summary>
        public static readonly DependencyProperty LensProfileProperty =
            DependencyProperty.Register(nameof(LensProfile), typeof(Vector3D), typeof(CameraVideoControl));

        /// <summary>
        /// The native image height dependency property.
        /// </summary>
        public static readonly DependencyProperty NativeImageHeightProperty =
            DependencyProperty.Register(nameof(NativeImageHeight), typeof(int), typeof(CameraVideoControl));

        private readonly ILog log = Log.Create();

        /// <summary>
        /// These services are resolved once from the ServiceLocator in the instance constructor and
        /// kept for the control's lifetime.
        /// </summary>
        private readonly IServerInformationService serverInformationService;

        private readonly ILiveViewReconnectService liveViewReconnectService;

        private readonly IPosterFrameService posterFrameService;

        private readonly ISaveSnapshotService saveSnapshotService;

        private readonly ICustomizationClientSettings customizationClientSettings;

        private readonly IMediaStreamUriService mediaStreamUriService;

        private readonly IMediaServerSessionService mediaServerSessionService;

        private readonly IRemoteDesktopService remoteDesktopService;

        private readonly IRenderingClientSettings renderingClientSettings;

        private readonly IDisplayAdapterService displayAdapterService;

        private readonly ILicenseSubscriptionService licenseSubscriptionService;

        /// <summary>
        /// Token source for the start that is in progress. StreamResultAsync cancels and replaces
        /// it on every attempt, and CloseStream and ControlUnloaded cancel, dispose and null it, so
        /// an older StartStreamAsync still waiting on the view model sees cancellation.
        /// </summary>
        private CancellationTokenSource streamCancellationTokenSource;

        /// <summary>
        /// Reconnection countdown. StartReconnectionTimer creates it lazily and
        /// StopReconnectionTimer stops, unhooks, disposes and nulls it, so a non-null value means a
        /// countdown has been set up. TryReconnect does nothing while it is null.
        /// </summary>
        private ConnectionHandler connectionHandler;

        /// <summary>
        /// Server of the current camera, or ServerId.Empty when there is no camera or the server
        /// information service does not know the camera's server. CanAccessCamera refuses to stream
        /// while it is Empty, and ServerMediaStatusChanged ignores events for any other server.
        /// </summary>
        private ServerId serverId;

        /// <summary>
        /// Starts true, so the first start is not blocked before any server status event arrives;
        /// after that only ServerMediaStatusChanged changes it.
        /// </summary>
        private bool isConnectedToServer = true;

        /// <summary>
        /// Copy of IsMuted kept by MuteChanged; IsControlMuted combines it with the control's
        /// visibility.
        /// </summary>
        private bool lastInstanceWasMuted;

        /// <summary>
        /// Volume scaled to 0..100 by VolumeChanged. The default of 50 matches the Volume default
        /// of 0.5, and the value is handed to each new stream in StartStreamAsync.
        /// </summary>
        private int lastInstanceAudioLevel = 50;

        /// <summary>
        /// Passed as the first argument of every StreamConfiguration. It is cleared after a
        /// renderer error with HResult 0x80040256, and nothing in this class sets it back to true.
        /// </summary>
        private bool renderAudio = true;

        /// <summary>
        /// Size reported to the poster frame service: the control's actual size when it loads, then
        /// the decoded video size of each stream that opens.
        /// </summary>
        private Size posterFrameSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraVideoControl"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Static ctor needed for dependency property override.")]
        static CameraVideoControl()
        {
            // Makes the control stretch in both directions by default; an explicit alignment set
            // on an instance still takes precedence over this metadata default.
            FrameworkElement.HorizontalAlignmentProperty.OverrideMetadata(typeof(CameraVideoControl), new FrameworkPropertyMetadata(HorizontalAlignment.Stretch));
            FrameworkElement.VerticalAlignmentProperty.OverrideMetadata(typeof(CameraVideoControl), new FrameworkPropertyMetadata(VerticalAlignment.Stretch));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraVideoControl"/> class.
        /// </summary>
        public CameraVideoControl()
        {
            // Resolves a factory and calls it, so this control holds the view model the factory
            // returns for it; InformationOverlayModel below is obtained the same way.
            var createSmoothVideoViewModel = ServiceLocator.Get<Func<ISmoothVideoViewModel>>();
            SmoothVideoViewModel = createSmoothVideoViewModel();

            var createInformationOverlayModel = ServiceLocator.Get<Func<IInformationOverlayModel>>();
            InformationOverlayModel = createInformationOverlayModel();

            // Warm up - make sure all main objects are ready before first stream is opened.
            renderingClientSettings = ServiceLocator.Get<IRenderingClientSettings>();
            displayAdapterService = ServiceLocator.Get<IDisplayAdapterService>();
            licenseSubscriptionService = ServiceLocator.Get<ILicenseSubscriptionService>();

            // Both view models are already assigned above this call, so bindings in the loaded
            // XAML find values as soon as they are first evaluated.
            InitializeComponent();
            // An empty handler keeps MediaOpened non-null, so OnGraphStateChanged can raise it
            // without a null check even when nobody subscribed.
            MediaOpened += delegate
            {
            };
            serverInformationService = ServiceLocator.Get<IServerInformationService>();
            liveViewReconnectService = ServiceLocator.Get<ILiveViewReconnectService>();
            posterFrameService = ServiceLocator.Get<IPosterFrameService>();
            saveSnapshotService = ServiceLocator.Get<ISaveSnapshotService>();
            customizationClientSettings = ServiceLocator.Get<ICustomizationClientSettings>();
            mediaStreamUriService = ServiceLocator.Get<IMediaStreamUriService>();
            mediaServerSessionService = ServiceLocator.Get<IMediaServerSessionService>();
            remoteDesktopService = ServiceLocator.Get<IRemoteDesktopService>();
            // A remote desktop restore goes through TryReconnect, which marshals to the dispatcher
            // and acts only while a countdown exists and the control is loaded.
            remoteDesktopService.RestoreAction = () => this.TryReconnect(this, EventArgs.Empty);
        }

        /// <summary>
        /// The event that will be triggered when the media stream has opened and media is ready for playback.
        /// </summary>
        public event RoutedEventHandler MediaOpened;

        /// <summary>
        /// Gets or sets a value indicating whether the camera video control can stream from a disabled camera.
        /// </summary>
        public bool CanStreamFromDisabledCamera { get; set; }

        /// <summary>
        /// Gets or sets the information overlay model.
        /// </summary>
        public IInformationOverlayModel InformationOverlayModel
        {
            get => (IInformationOverlayModel)this.GetValue(InformationOverlayModelProperty);
            set => this.SetValue(InformationOverlayModelProperty, value);
        }

        /// <summary>
        /// Gets or sets the video surface size.
        /// </summary>
        public Size VideoSurfaceSize
        {
            get => (Size)this.GetValue(VideoSurfaceSizeProperty);
            set => this.SetValue(VideoSurfaceSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the render information overlay should show.
        /// </summary>
        public bool EnableRenderInformationOverlay
        {
            get => (bool)this.GetValue(EnableRenderInformationOverlayProperty);
            set => this.SetValue(EnableRenderInformationOverlayProperty, value);
        }

        /// <summary>
        /// Gets or sets the stream controller
        /// </summary>
        public IStreamController StreamController
        {
            get => (IStreamController)this.GetValue(StreamControllerProperty);
            // All subscription work lives in this CLR setter, so only assignments through this
            // property move the event handlers. WPF bindings and direct SetValue calls store the
            // value without them.
            set
            {
                // unsubscribe from events
                var current = (IStreamController)this.GetValue(StreamControllerProperty);
                // Detaches from the previous controller first, so a replaced stream can no longer
                // change this control's state and assigning the same controller twice does not
                // double its handlers.
                if (current != null)
                {
                    current.StateChanged -= OnGraphStateChanged;
                    current.MediaEnded -= OnMediaEnded;
                    current.GraphError -= OnGraphError;
                    current.SourceFilterReconnectionFailed -= OnSourceFilterReconnectionFailed;
                    current.DeviceReinitializationFailed -= OnDeviceReinitializationFailed;
                }

                // subscribe to new graph changes
                if (value != null)
                {
                    value.StateChanged += OnGraphStateChanged;
                    value.MediaEnded += OnMediaEnded;
                    value.GraphError += OnGraphError;
                    value.SourceFilterReconnectionFailed += OnSourceFilterReconnectionFailed;
                    value.DeviceReinitializationFailed += OnDeviceReinitializationFailed;

                    // Replays the controller's current state at once, so GraphState and the poster
                    // and video flags catch up without waiting for the next StateChanged.
                    // OnGraphStateChanged applies it only when value is the view model's current
                    // controller.
                    OnGraphStateChanged(value, new GraphStateChangedEventArgs(value.SurfaceId, value.GraphState));
                }

                // The overlay and the remote desktop service follow the same controller as this
                // control; assigning null, as CloseStream does, clears them as well.
                if (InformationOverlayModel != null)
                {
                    InformationOverlayModel.StreamController = value;
                }

                remoteDesktopService.StreamController = value;
                this.SetValue(StreamControllerProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the smooth video view model.
        /// </summary>
        public ISmoothVideoViewModel SmoothVideoViewModel
        {
            get => (ISmoothVideoViewModel)this.GetValue(SmoothVideoViewModelProperty);
            set => this.SetValue(SmoothVideoViewModelProperty, value);
        }

        /// <summary>
        /// Gets or sets the tilt orientation.
        /// </summary>
        public TiltOrientation TiltOrientation
        {
            get => (TiltOrientation)this.GetValue(TiltOrientationProperty);
            set => this.SetValue(TiltOrientationProperty, value);
        }

        /// <summary>
        /// Gets or sets the lens profile.
        /// </summary>
        /// <remark>
        /// Global setting, never change live. X contains XiLowerFactor, Y contains xi and Z contains HfovMin.
        /// </remark>
        public Vector3D LensProfile
        {
            get => (Vector3D)this.GetValue(LensProfileProperty);
            set => this.SetValue(LensProfileProperty, value);
        }

        /// <summary>
        /// Gets or sets the native image height.
        /// </summary>
        public int NativeImageHeight
        {
            get => (int)this.GetValue(NativeImageHeightProperty);
            set => this.SetValue(NativeImageHeightProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the video is in a state where it can be shown.
        /// </summary>
        public bool IsVideoShowable
        {
            get => (bool)this.GetValue(IsVideoShowableProperty);
            set => this.SetValue(IsVideoShowableProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the video is playing or we are showing a poster frame.
        /// </summary>
        public bool IsShowingPosterFrame
        {
            get => (bool)this.GetValue(IsShowingPosterFrameProperty);
            set => this.SetValue(IsShowingPosterFrameProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether the stream for the current camera has audio enabled.
        /// </summary>
        public bool HasAudio
        {
            get => (bool)this.GetValue(HasAudioProperty);
            set => this.SetValue(HasAudioProperty, value);
        }

        /// <summary>
        /// Gets or sets the camera to be shown on the player control.
        /// </summary>
        public CameraModel Camera
        {
            get => (CameraModel)this.GetValue(CameraProperty);
            set => this.SetValue(CameraProperty, value);
        }

        /// <summary>
        /// Gets or sets the current quality level.
        /// </summary>
        public QualityLevel QualityLevel
        {
            get => (QualityLevel)this.GetValue(QualityLevelProperty);
            set => this.SetValue(QualityLevelProperty, value);
        }

        /// <summary>
        /// Gets or sets the forced quality level.
        /// </summary>
        public QualityLevel ForcedQualityLevel
        {
            get => (QualityLevel)this.GetValue(ForcedQualityLevelProperty);
            set => this.SetValue(ForcedQualityLevelProperty, value);
        }

        /// <summary>
        /// Gets or sets the control's volume on a scale from 0 to 1.
        /// </summary>
        public double Volume
        {
            get => (double)this.GetValue(VolumeProperty);
            set => this.SetValue(VolumeProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control's audio is muted.
        /// </summary>
        public bool IsMuted
        {
            get => (bool)this.GetValue(IsMutedProperty);
            set => this.SetValue(IsMutedProperty, value);
        }

        /// <summary>
        /// Gets or sets the graph state.
        /// </summary>
        public FilterGraphState GraphState
        {
            get => (FilterGraphState)this.GetValue(GraphStateProperty);
            set => this.SetValue(GraphStateProperty, value);
        }

        /// <summary>
        /// Gets or sets the fill mode.
        /// </summary>
        public FillMode FillMode
        {
            get => (FillMode)this.GetValue(FillModeProperty);
            set => this.SetValue(FillModeProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is in the original rotation.
        /// </summary>
        public bool IsOriginalRotation
        {
            get => (bool)this.GetValue(IsOriginalRotationProperty);
            set => this.SetValue(IsOriginalRotationProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether audio will be used (if available).
        /// </summary>
        public bool UseAudioIfAvailable
        {
            get => (bool)this.GetValue(UseAudioIfAvailableProperty);
            set => this.SetValue(UseAudioIfAvailableProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the video stream has been opened.
        /// </summary>
        public bool IsVideoStreamOpened
        {
            get => (bool)this.GetValue(IsVideoStreamOpenedProperty);
            set => this.SetValue(IsVideoStreamOpenedProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the camera has a mechanical ptz or not.
        /// </summary>
        public bool IsMechanicalPtzUsed
        {
            get => (bool)this.GetValue(IsMechanicalPtzUsedProperty);
            set => this.SetValue(IsMechanicalPtzUsedProperty, value);
        }

        /// <summary>
        /// Gets or sets the source for the poster frame image view.
        /// </summary>
        public ImageSource PosterFrameImageSource
        {
            get => (ImageSource)this.GetValue(PosterFrameImageSourceProperty);
            set => this.SetValue(PosterFrameImageSourceProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [has no recordings].
        /// </summary>
        public bool HasNoRecordings { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [has no access].
        /// </summary>
        public bool HasNoAccess { get; set; }

        /// <summary>
        /// Gets or sets the text to be shown in the overlay.
        /// </summary>
        private string StatusText
        {
            get => (string)this.GetValue(StatusTextProperty);
            set => this.SetValue(StatusTextProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has decoder error.
        /// </summary>
        /// <value> <c>true</c> if this instance has decoder error; otherwise, <c>false</c>. </value>
        private bool HasDecoderError
        {
            get => (bool)this.GetValue(HasDecoderErrorProperty);
            set => this.SetValue(HasDecoderErrorProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has VMR error.
        /// </summary>
        /// <value> <c>true</c> if this instance has VMR error; otherwise, <c>false</c>. </value>
        private bool HasVmrError
        {
            get => (bool)this.GetValue(HasVmrErrorProperty);
            set => this.SetValue(HasVmrErrorProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether the control should be muted.
        /// </summary>
        /// <value> <c>true</c> if muted; otherwise, <c>false</c>. </value>
        private bool IsControlMuted
        {
            // Effective mute: true when the user muted or when the control is hidden. For example,
            // IsMuted false with IsVisible false still gives true, so hidden tiles play silently.
            get => this.lastInstanceWasMuted || !this.IsVisible;
        }

        /// <summary>
        /// Gets a value indicating whether this camera view is dewarpable.
        /// </summary>
        private bool IsViewDewarpable
        {
            // True only when the DataContext is a CameraViewFrameViewModel reporting dewarp
            // support; for any other DataContext the view is treated as not dewarpable.
            get => this.DataContext is CameraViewFrameViewModel frameViewModel && frameViewModel.IsDewarpSupported;
        }

        /// <summary>
        /// Closes the stream.
        /// </summary>
        public void CloseStream()
        {
            // The public overload also stops the reconnection countdown. TryStartStreaming calls
            // the private overload with false so that a countdown already running survives the
            // restart.
            CloseStream(true);
        }

        /// <summary>
        /// Stops the stream
        /// </summary>
        public void PauseStream()
        {
            // Stops the countdown before pausing, so a timer expiry cannot restart the stream that
            // was just paused.
            this.log.Debug("Pausing stream");
            this.StopReconnectionTimer();
            // Requires a current StreamController; unlike StopStream, this method does not check
            // for null.
            StreamController.Pause(false);
        }

        /// <summary>
        /// Stops the stream and closes the view.
        /// </summary>
        public void StopStream()
        {
            this.log.Debug("Stopping stream");
            this.StopReconnectionTimer();

            // Calls Stop only on a live controller; one that is missing, already disposed or
            // already stopped is left alone.
            if (StreamController != null && StreamController.GraphState != FilterGraphState.Disposed && StreamController.GraphState != FilterGraphState.Stopped)
            {
                StreamController.Stop();
            }
        }

        /// <summary>
        /// Playes the stream, assumed that stream is open.
        /// </summary>
        public void PlayStream()
        {
            this.log.Debug("Playing stream");

            // Assumes a stream has been opened and StreamController is set, because the controller
            // is used without a null check.
            StreamController.Play();

            this.LogCameraAddress("Playing stream from: ");
        }

        /// <summary>
        /// Method that makes the player control reconnect and play the current stream .
        /// </summary>
        public void Refresh()
        {
            this.log.Debug("Refreshing stream");

            // Passing false makes TryStartStreaming close the current stream first and then open a
            // new one for the same camera.
            this.TryStartStreaming(false);
        }

        /// <summary>
        /// Takes a snapshot of the current stream and saves to the snapshot directory.
        /// </summary>
        /// <param name="openFolder">Open folder, if false the snapshot will be saved without opening the snapshot working directory.</param>
        /// <returns>
        /// Returns true if the stream is currently open and a snapshot is successfully saved, false otherwise.
        /// </returns>
        public bool TakeSnapshot(bool openFolder)
        {
            this.log.Info("ControlEvent - Take snapshot in live view");

            // Without a controller or a camera there is nothing to capture, so the method returns
            // false and the snapshot service is not called.
            if (StreamController == null || Camera == null)
            {
                return false;
            }

            // The snapshot service receives the owning window, the camera name, the current local
            // time and the controller; after that call the method returns true.
            this.saveSnapshotService.TakeSnapshot(Window.GetWindow(this), Camera.Name, DateTime.Now, StreamController, openFolder);

            return true;
        }

        private void LogCameraAddress(string message)
        {
            // Logs only when the whole chain camera → device → connection exists, so it is safe to
            // call before a camera is assigned.
            if (this.Camera?.Device?.DeviceConnection != null)
            {
                this.log.Debug("{0} {1}", message, this.Camera.Device.DeviceConnection.MainAddress);
            }
        }

        private static void CameraChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Static callback for the Camera dependency property; it moves every camera and device
            // subscription from the old model to the new one.
            var me = (CameraVideoControl)o;

            // Preserve the old and new value.
            var oldValue = e.OldValue as CameraModel;
            var newValue = e.NewValue as CameraModel;

            // Detaches the five camera and device events from the outgoing camera, so a replaced
            // model can no longer restart this control, and closes its stream if one exists.
            if (oldValue != null)
            {
                // Unsubscribe to any notifications regarding the current camera.
                oldValue.CameraDeleted -= me.CameraDeleted;
                oldValue.Updated -= me.CameraUpdated;
                oldValue.Device.MaintenanceStatusUpdated -= me.MaintenanceStatusUpdated;
                oldValue.Device.NetworkStatusUpdated -= me.NetworkStatusUpdated;
                oldValue.Device.Updated -= me.DeviceUpdated;

                // Make sure the player control is not playing or connected to any stream.
                if (me.StreamController != null)
                {
                    me.CloseStream();
                }
            }

            // Inside the change callback, Camera already returns the new value, so serverId is
            // recomputed for the new camera, or set to Empty when it is null.
            me.ChangeServer(me.Camera);

            if (newValue != null)
            {
                // Shows the cached poster frame straight away, then starts a fetch from the server
                // without waiting for it; that fetch discards its result if the camera changes in
                // the meantime.
                me.UpdatePosterFrameFromCache();
                me.UpdatePosterFrameFromServerAsync().FailOnFaulted();
                newValue.CameraDeleted += me.CameraDeleted;
                newValue.Updated += me.CameraUpdated;
                newValue.Device.MaintenanceStatusUpdated += me.MaintenanceStatusUpdated;
                newValue.Device.NetworkStatusUpdated += me.NetworkStatusUpdated;
                newValue.Device.Updated += me.DeviceUpdated;
                // Streaming starts here only when the view model is ready. Otherwise
                // SmoothVideoViewModelOnPropertyChanged starts it once IsInitialized becomes true.
                if (me.SmoothVideoViewModel.IsInitialized)
                {
                    me.TryStartStreaming(false);
                }
            }
        }

        private void OnReconnectCameras(object sender, EventArgs e)
        {
            // Handles a reconnect request from the live view reconnect service by doing a full
            // close-and-reopen of the stream.
            Refresh();
        }

        private void ChangeServer(CameraModel camera)
        {
            // Any camera whose server is unknown to the server information service leaves serverId
            // Empty. CanAccessCamera then returns false, so TryStartStreaming closes the stream
            // instead of opening it.
            this.serverId = ServerId.Empty;
            if (camera != null)
            {
                if (this.serverInformationService.Contains(camera.ServerId))
                {
                    this.serverId = camera.ServerId;
                }
            }
        }

        private static void OnQualityLevelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Shared by QualityLevel and ForcedQualityLevel. Passing true keeps the current stream
            // running until the new controller from StartStreamAsync replaces it in
            // StreamController.
            var me = (CameraVideoControl)o;
            me.TryStartStreaming(true);
        }

        private static void MuteChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = (CameraVideoControl)o;
            // The new value is recorded even without a controller, so the next stream opens with
            // the right mute state through IsControlMuted.
            me.lastInstanceWasMuted = (bool)e.NewValue;
            if (me.StreamController == null)
            {
                return;
            }

            me.StreamController.IsMuted = me.IsControlMuted;
        }

        private static void FillModeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var cameraVideoControl = (CameraVideoControl)dependencyObject;
            if (cameraVideoControl.StreamController != null)
            {
                // Updates the running renderer; streams opened later get the fill mode from
                // GetStreamConfiguration.
                cameraVideoControl.StreamController.FillMode = (FillMode)args.NewValue;
            }
        }

        private static void VolumeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = (CameraVideoControl)o;
            // Maps the 0..1 volume to an integer percentage with Math.Round. For example, 0.5
            // gives 50 and 0.004 gives 0.4, which rounds to 0.
            me.lastInstanceAudioLevel = (int)Math.Round((double)e.NewValue * 100);
            if (me.StreamController == null)
            {
                return;
            }

            // Update AudioLevel before the call to IsMuted because of how MuteChanged(...) calls the controller.
            me.StreamController.Volume = me.lastInstanceAudioLevel;
            // A level of 0 mutes the controller even when IsMuted is false; otherwise the
            // controller follows IsControlMuted.
            me.StreamController.IsMuted = me.StreamController.Volume == 0 || me.IsControlMuted;
        }

        private static void HasDecoderErrorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = (CameraVideoControl)o;
            // Only setting the flag refreshes the status text. Clearing it, as TryStartStreaming
            // does, leaves the text to the next SetStatusText call.
            if ((bool)e.NewValue)
            {
                me.SetStatusText();
            }
        }

        private static void HasVmrErrorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = (CameraVideoControl)o;
            // As for the decoder error, only a transition to true updates the status text here.
            if ((bool)e.NewValue)
            {
                me.SetStatusText();
            }
        }

        private static void OriginalRotationChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = (CameraVideoControl)o;
            me.log.Debug("Original rotation changed");
            // A rotation change needs a new video configuration, so a new stream is opened while
            // the current one stays up until it is replaced.
            me.TryStartStreaming(true);
        }

        private void CloseStream(bool stopReconnectionTimer)
        {
            this.log.Debug("Closing stream");

            // Cancels any start still waiting on the view model before tearing down, so that start
            // sees cancellation.
            this.streamCancellationTokenSource?.Cancel();
            this.streamCancellationTokenSource?.Dispose();
            this.streamCancellationTokenSource = null;
            this.GraphState = FilterGraphState.Disposed;
            this.IsShowingPosterFrame = true;

            // With HideCameraConnectingLabel enabled, IsVideoShowable keeps its value; otherwise
            // the video area is hidden while the poster frame shows.
            if (!this.customizationClientSettings.HideCameraConnectingLabel)
            {
                this.IsVideoShowable = false;
            }

            if (stopReconnectionTimer)
            {
                this.StopReconnectionTimer();
            }

            // The view model closes its stream before StreamController is set to null; the null
            // assignment runs the property setter, which detaches the event handlers and clears
            // the overlay and remote desktop references.
            this.SmoothVideoViewModel.CloseStream();
            this.StreamController = null;
        }

        private void DisplayStateChanged(object sender, DisplayStateEventArgs e)
        {
            // Only visibility changes matter here. Hiding the display stops the countdown; showing
            // it again does not restart anything by itself.
            if (e.HasVisibilityChanged)
            {
                this.log.Debug("DisplayStateChanged - IsDisplayVisible: {0}", e.IsDisplayVisible);
                if (!e.IsDisplayVisible)
                {
                    this.StopReconnectionTimer();
                }
            }
        }

        private void TryReconnect(object sender, EventArgs e)
        {
            // The timer and the remote desktop service may call from other threads, so the method
            // marshals to the dispatcher and retries only while a countdown exists and the control
            // is loaded.
            if (this.Dispatcher.CheckAccess())
            {
                if (this.connectionHandler != null && this.IsLoaded)
                {
                    this.log.Debug("Trying to reconnect");
                    this.TryStartStreaming(false);
                }
            }
            else
            {
                // Invoke blocks the caller until this method has run again on the UI thread with
                // the same sender and arguments.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new EventHandler(this.TryReconnect), sender, new object[] { e });
            }
        }

        private void CountdownSecondElapsed(object sender, SecondExpiredEventArgs e)
        {
            // Formats the reconnecting message with the seconds left on the countdown; the same
            // text is used on either thread.
            var statusText = string.Format(CultureInfo.CurrentCulture, Client.Properties.Resources.CameraVideoControl_Reconnecting, e.SecondsLeft);
            if (this.Dispatcher.CheckAccess())
            {
                this.StatusText = statusText;
            }
            else
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new EventHandler<SecondExpiredEventArgs>(this.CountdownSecondElapsed), sender, new object[] { e });
            }
        }

        private void CameraDeleted(object sender, EventArgs e)
        {
            this.log.Debug("Camera Deleted");
            // The status text is set first, then Refresh closes the stream and tries to open it
            // again, still on the UI thread.
            this.Dispatcher.Invoke(() =>
            {
                this.SetStatusText();
                this.Refresh();
            });
        }

        private void CameraUpdated(object sender, EventArgs e)
        {
            this.log.Debug("Camera Updated");
            this.Dispatcher.Invoke(() =>
            {
                // Ignores the update while a connection is in progress or the view model is not
                // ready; otherwise it restarts and keeps the current stream until the new one is
                // ready.
                if (this.StreamController?.GraphState == FilterGraphState.Connecting || !this.SmoothVideoViewModel.IsInitialized)
                {
                    return;
                }

                this.TryStartStreaming(true);
            });
        }

        private void MaintenanceStatusUpdated(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                // The sender is taken to be the DeviceModel that raised the event. When its main
                // address differs, its connection is copied onto this camera's device, so later
                // logging reports the new address.
                var deviceModel = (DeviceModel)sender;
                if (deviceModel.DeviceConnection?.MainAddress != this.Camera.Device.DeviceConnection?.MainAddress)
                {
                    this.log.Debug("Maintenance status updated");
                    this.Camera.Device.DeviceConnection = deviceModel.DeviceConnection;
                }

                if (this.StreamController?.GraphState == FilterGraphState.Connecting || !this.SmoothVideoViewModel.IsInitialized)
                {
                    return;
                }

                // Unlike CameraUpdated, maintenance, network and device changes close the current
                // stream before reopening it.
                this.TryStartStreaming(false);
            });
        }

        private void NetworkStatusUpdated(object sender, EventArgs e)
        {
            this.log.Debug("NetworkStatusUpdated");
            this.Dispatcher.Invoke(() =>
            {
                // Same guard as CameraUpdated: no restart while connecting or before the view
                // model is initialized.
                if (this.StreamController?.GraphState == FilterGraphState.Connecting || !this.SmoothVideoViewModel.IsInitialized)
                {
                    return;
                }

                this.TryStartStreaming(false);
            });
        }

        private void DeviceUpdated(object sender, EventArgs args)
        {
            this.log.Debug("DeviceUpdated");
            this.Dispatcher.Invoke(() =>
            {
                // Same guard again, followed by a restart that closes the current stream first.
                if (this.StreamController?.GraphState == FilterGraphState.Connecting || !this.SmoothVideoViewModel.IsInitialized)
                {
                    return;
                }

                this.TryStartStreaming(false);
            });
        }

        private void ServerMediaStatusChanged(object sender, MediaServerSessionEventArgs e)
        {
            var state = e.Available ? "available" : "unavailable";
            this.log.Debug($"Server media status changed to '{state}' for server with ID: {e.Server}");
            // Server status events arrive for every server; only the one this camera streams from
            // is acted on.
            if (e.Server != this.serverId)
            {
                return;
            }

            if (this.IsLoaded)
            {
                this.log.Debug("server state changed and control is loaded");
            }
            else
            {
                this.log.Debug("server state changed and control is not loaded");
            }

            // The recorded availability is later read by SetStatusText, which shows Inaccessible,
            // and by the licence check in TryStartStreaming, which is skipped while the server is
            // unreachable.
            this.isConnectedToServer = e.Available;
            if (!this.isConnectedToServer)
            {
                this.log.Debug("Lost connection to server.");
                // On loss, the stream is stopped but not closed, and the status text is refreshed;
                // the first matching rule in SetStatusText decides what it shows.
                this.StopStream();
                this.SetStatusText();
                return;
            }

            this.log.Debug("Connection to server re-established.");
            // When the server comes back, streaming restarts and the current stream is closed
            // first.
            this.TryStartStreaming(false);
        }

        private async Task StartStreamAsync(string source, CancellationToken ct)
        {
            // These guards run before any work: the control must be loaded, the view model
            // initialized, and the token not yet cancelled by a newer start or a close.
            if (!this.IsLoaded)
            {
                this.log.Warn("Control is no longer loaded, aborting start stream");
                return;
            }

            if (!this.SmoothVideoViewModel.IsInitialized)
            {
                this.log.Warn("SmoothVideoViewModel has not been initialized, aborting start stream");
                return;
            }

            if (ct.IsCancellationRequested)
            {
                return;
            }

            try
            {
                this.log.Debug("Starting stream");

                // Opens the stream with the configuration built from the current settings,
                // together with the stored audio level and effective mute state.
                // ConfigureAwait(true) resumes on the captured UI context, so the property writes
                // after the await happen on the dispatcher thread.
                IStreamController result = await this.SmoothVideoViewModel
                    .StartStreamAsync(
                        this.GetStreamConfiguration(source),
                        ct,
                        false,
                        false,
                        this.lastInstanceAudioLevel,
                        this.IsControlMuted)
                    .ConfigureAwait(true);

                // A null result ends the attempt quietly, without status text and without a
                // countdown.
                if (result == null)
                {
                    return;
                }

                if (InformationOverlayModel != null)
                {
                    // The overlay reports the effective quality: ForcedQualityLevel, unless it is
                    // Unknown, in which case QualityLevel.
                    InformationOverlayModel.RequestedQualityLevel = ForcedQualityLevel == QualityLevel.Unknown ? QualityLevel : ForcedQualityLevel;
                }

                // Assigning through the property setter subscribes to the new controller's events
                // and replays its current state.
                StreamController = result;

                // The decoded video size becomes the poster frame size, so UpdatePosterFrameSize
                // can check whether the cached frame still matches.
                posterFrameSize = StreamController.DecodedVideoSize;
                HasAudio = StreamController.HasAudio;

                UpdatePosterFrameSize();
                LogCameraAddress("Playing stream from: ");

                // A successful open ends any reconnection countdown.
                StopReconnectionTimer();

                // Toggle to trigger event even if same value (avoid flickering by not setting initial value to false)
                IsVideoStreamOpened = false;
                IsVideoStreamOpened = true;
            }
            catch (OperationCanceledException)
            {
            }
            catch (MediaStreamException ex)
            {
                // A cancelled start, or this specific Undefined-category error with HResult 2, is
                // logged as closed before it opened, and no status or countdown follows.
                if (ct.IsCancellationRequested || (ex.Category == MediaStreamErrorCategory.Undefined && ex.HResult == 2))
                {
                    this.log.Info("The streaming was stopped/closed/finished before it was opened.");
                    return;
                }

                this.log.Warn("Failed to open video source, {0}.", ex);

                // When the control is unloaded or no longer attached to a presentation source, the
                // failure is only logged and no error state or countdown is set.
                if (!this.IsLoaded || PresentationSource.FromVisual(this) == null)
                {
                    return;
                }

                // Sets HasDecoderError, whose callback shows the missing decoders text.
                // CanAccessCamera then refuses to stream until the next TryStartStreaming clears
                // the flag; this branch starts no countdown.
                if (ex.Category == MediaStreamErrorCategory.Renderer && (uint)ex.HResult == 0x80040154)
                {
                    this.log.Error("Decoders are missing");
                    this.HasDecoderError = true;
                }
                else if (ex.Category == MediaStreamErrorCategory.Renderer && ((uint)ex.HResult == 0x80040154 || (uint)ex.HResult == 0x80040273))
                {
                    // Sets HasVmrError, whose callback shows the remote desktop text; like the
                    // decoder branch, it blocks streaming until TryStartStreaming clears it and
                    // starts no countdown.
                    this.log.Error("VMR not available, assuming insufficient driver capabilities.");
                    this.HasVmrError = true;
                }
                else if (ex.Category == MediaStreamErrorCategory.Renderer && (uint)ex.HResult == 0x80040256)
                {
                    // Audio rendering is turned off for every later stream configuration of this
                    // control, then the countdown retries the connection.
                    this.renderAudio = false;
                    this.StartReconnectionTimer();
                }
                else
                {
                    // Any other media stream error schedules a retry through the countdown.
                    this.StartReconnectionTimer();
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Other non-fatal exceptions are logged and rethrown unless the start was already
                // cancelled; a cancelled start swallows them.
                if (!ct.IsCancellationRequested)
                {
                    this.log.Fatal("Failed to open video source, {0}.", ex);
                    throw;
                }
            }
        }

        private void OnGraphStateChanged(object sender, GraphStateChangedEventArgs args)
        {
            // Events from any controller other than the view model's current one, such as an old
            // stream still shutting down, are ignored.
            if (this.SmoothVideoViewModel?.StreamController != sender)
            {
                this.log.Info("Video state from old stream, ignore");
                return;
            }

            this.log.Info("Video state: {0}", args.State);

            // Every accepted state is stored in GraphState; only Playing and Stopped also change
            // the video and poster flags.
            this.GraphState = args.State;
            switch (args.State)
            {
                case FilterGraphState.Playing:
                    this.IsVideoShowable = true;
                    this.IsShowingPosterFrame = false;
                    // Raised with null event arguments; the empty handler added in the constructor
                    // keeps this call safe when there are no other subscribers.
                    this.MediaOpened(this, null);
                    break;
                case FilterGraphState.Stopped:
                    // Stopped hides the video regardless of HideCameraConnectingLabel.
                    this.IsVideoShowable = false;
                    this.IsShowingPosterFrame = true;
                    break;
                case FilterGraphState.Disposed:
                case FilterGraphState.Disconnected:
                case FilterGraphState.Connecting:
                    break;
                default:
                    // Any other state throws from inside the controller's StateChanged event.
                    throw new ArgumentException("Video player state unknown.");
            }
        }

        private void OnMediaEnded(object sender, EventArgs e)
        {
            this.log.Info("MediaEnded received. All data from the stream has been rendered.");
            // The current controller is not closed here. The countdown later calls TryReconnect,
            // whose TryStartStreaming(false) closes it and opens a new stream.
            this.ReinitializeStream();
        }

        private void ReinitializeStream()
        {
            // Marks the graph disposed and shows the poster frame. The countdown starts only while
            // loaded, because TryReconnect would ignore it otherwise.
            this.GraphState = FilterGraphState.Disposed;
            this.IsShowingPosterFrame = true;
            if (this.IsLoaded)
            {
                this.StartReconnectionTimer();
            }
        }

        private void OnGraphError(object sender, GraphErrorEventArgs e)
        {
            Log.Warn("Error received from filter graph, EventCode: {0}, ErrorCode: {1}", e.EventCode, e.ErrorCode);

            // DisplayChanged and DeviceLost errors are expected
            // when normal display changes such as resolution changes happen
            if (e.EventCode == GraphEventCode.DisplayChanged || e.EventCode == GraphEventCode.DeviceLost)
            {
                ReinitializeStream();
            }
        }

        /// <summary>
        /// Handles a renderer reconnection failed event.
        /// </summary>
        /// <remarks>
        /// Restarts the stream if a Remote Desktop session is active. Otherwise the renderer
        /// is in a state where it will not work without refreshing the entire renderer.
        /// </remarks>
        private void OnSourceFilterReconnectionFailed(object sender, EventArgs e)
        {
            if (!remoteDesktopService.IsConnectedToSession)
            {
                return;
            }

            // Refresh closes the current renderer and builds a new stream through
            // TryStartStreaming.
            this.Refresh();
        }

        private void OnDeviceReinitializationFailed(object sender, EventArgs e)
        {
            this.log.Warn("The renderer failed to reinitialize its device. Refreshing stream.");
            // Refresh recreates the whole stream rather than trying to recover the existing
            // device.
            this.Refresh();
        }

        private void CameraVideoControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When the control becomes visible while loaded and no poster image has been shown
            // yet, it fetches one from the server.
            if (this.IsLoaded && this.PosterFrameImageSource == null && (bool)e.NewValue)
            {
                this.UpdatePosterFrameFromServerAsync().FailOnFaulted();
            }

            if (StreamController != null)
            {
                // IsControlMuted depends on IsVisible, so every visibility change re-applies the
                // mute state to the controller.
                StreamController.IsMuted = this.IsControlMuted;
            }
        }

        private void SetStatusText()
        {
            // The checks run in priority order and the first match wins. For example, a camera
            // that is both removed and disconnected shows Removed, because IsRemoved is checked
            // before the network status. The null check on Camera precedes every access to its
            // members.
            if (this.HasNoRecordings)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_No_Recording_Available_on_Server;
                return;
            }

            if (this.Camera == null)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_Removed;
                return;
            }

            if (this.HasNoAccess)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_NoAccess;
                return;
            }

            if (this.Camera.HasNoAccess)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_NoAccess;
                return;
            }

            if (this.Camera.IsRemoved)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_Removed;
                return;
            }

            if (this.Camera.IsCameraServerDisconnected)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_MissingServer;
                return;
            }

            if (this.Camera.Device.NetworkStatus == NetworkStatus.Disconnected)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_Disconnected;
                return;
            }

            if (this.Camera.Device.NetworkStatus == NetworkStatus.AuthenticationFailed || this.Camera.Device.NetworkStatus == NetworkStatus.CredentialsMissing)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_AuthenticationFailed;
                return;
            }

            if (this.HasDecoderError)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_MissingDecoders;
                return;
            }

            if (this.HasVmrError)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_RemoteDesktop;
                return;
            }

            // A disabled camera blocks only when CanStreamFromDisabledCamera is false.
            if (!this.Camera.IsEnabled && !this.CanStreamFromDisabledCamera)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_Disabled;
                return;
            }

            if (this.Camera.Device.MaintenanceStatus == MaintenanceStatus.InMaintenance)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_Maintenance;
                return;
            }

            if (!this.isConnectedToServer)
            {
                this.StatusText = Client.Properties.Resources.CameraVideoControl_Inaccessible;
                return;
            }

            // Connecting is the fallback when no problem applies. With HideCameraConnectingLabel
            // enabled, the video area is also marked showable.
            this.StatusText = Client.Properties.Resources.CameraVideoControl_Connecting;

            if (this.customizationClientSettings.HideCameraConnectingLabel)
            {
                // This is the only place in SetStatusText that changes IsVideoShowable.
                this.IsVideoShowable = true;
            }
        }

        private bool CanAccessCamera()
        {
            // Refuses streaming in most of the blocking cases SetStatusText reports, and also when
            // serverId is Empty. It does not look at HasNoAccess or isConnectedToServer. For
            // example, a disabled camera passes this check when CanStreamFromDisabledCamera is
            // true.
            if (this.Camera == null || this.Camera.IsRemoved || ((!this.Camera.IsEnabled && !this.CanStreamFromDisabledCamera) || this.Camera.Device.MaintenanceStatus == MaintenanceStatus.InMaintenance) || this.HasVmrError || this.HasDecoderError || this.serverId == ServerId.Empty || this.Camera.Device.NetworkStatus == NetworkStatus.AuthenticationFailed || this.Camera.Device.NetworkStatus == NetworkStatus.CredentialsMissing || this.Camera.Device.NetworkStatus == NetworkStatus.Disconnected)
            {
                return false;
            }

            return true;
        }

        private void StartReconnectionTimer()
        {
            // Camera must be non-null here, because its Name is read without a check.
            if (this.Camera.Name != null)
            {
                this.log.Info("Starting reconnection timer to camera {0}", this.Camera.Name);
            }

            // Created once and reused: second ticks update the status text and expiry calls
            // TryReconnect. Starting again while a handler exists restarts that same instance.
            if (this.connectionHandler == null)
            {
                this.connectionHandler = new ConnectionHandler();
                this.connectionHandler.SecondElapsed += this.CountdownSecondElapsed;
                this.connectionHandler.TimerExpired += this.TryReconnect;
            }

            // Hides the video during the countdown unless HideCameraConnectingLabel is set, so the
            // reconnecting text can show.
            if (!this.customizationClientSettings.HideCameraConnectingLabel)
            {
                this.IsVideoShowable = false;
            }

            this.connectionHandler.Start();
        }

        private void StopReconnectionTimer()
        {
            if (this.connectionHandler != null)
            {
                // Camera may already be null here, for example after a removal, so a placeholder
                // name is logged.
                var cameraName = this.Camera == null ? "null" : this.Camera.Name;
                this.log.Info("Stopping reconnection timer to camera {0}", cameraName);

                // Full teardown: stop, unhook both events and dispose. The next
                // StartReconnectionTimer builds a fresh handler.
                this.connectionHandler.Stop();
                this.connectionHandler.SecondElapsed -= this.CountdownSecondElapsed;
                this.connectionHandler.TimerExpired -= this.TryReconnect;
                this.connectionHandler.Dispose();
                this.connectionHandler = null;
            }
        }

        private void TryStartStreaming(bool isKeepingExistingStreamOpen)
        {
            this.log.Debug("Trying to start streaming");

            // Nothing happens without a camera id or before the view model is initialized; the
            // initialization event retries later.
            if (this.Camera?.Id != null && this.SmoothVideoViewModel.IsInitialized)
            {
                if (!isKeepingExistingStreamOpen)
                {
                    // With false, the current stream is closed but the countdown is kept; with
                    // true, it stays open until a new controller replaces it.
                    this.CloseStream(false);
                }

                // Earlier decoder and renderer failures are cleared, so they do not block this new
                // attempt in CanAccessCamera.
                this.HasDecoderError = false;
                this.HasVmrError = false;
                this.SetStatusText();

                // Without live view privilege, the public CloseStream also stops the countdown, so
                // no retry follows.
                if (!Camera.UserPrivileges.HasLiveAccess)
                {
                    this.CloseStream();
                    return;
                }

                // The licence is checked only while the server is reachable and the camera's
                // server is connected. An unlicensed device shows NotLicensed, stops the countdown
                // and opens no stream.
                if (this.isConnectedToServer && !this.Camera.IsCameraServerDisconnected && !this.IsCameraLicensed())
                {
                    this.StatusText = Client.Properties.Resources.CameraVideoControl_NotLicensed;
                    this.StopReconnectionTimer();
                    return;
                }

                this.SetStatusText();

                // Any blocking condition found by CanAccessCamera closes the stream and the
                // countdown; the status text set just above explains why.
                if (!this.CanAccessCamera())
                {
                    this.CloseStream();
                    return;
                }

                // Started without awaiting; StreamResultAsync then opens the stream
                // asynchronously.
                this.StreamResultAsync().FailOnFaulted();
            }
        }

        private bool IsCameraLicensed()
        {
            // The licence is looked up by the device's MAC address on this camera's server.
            return this.licenseSubscriptionService.IsDeviceLicensed(this.Camera.Device.MacAddress, this.serverId);
        }

        private async Task StreamResultAsync()
        {
            // Replacing the token first cancels any earlier attempt, so only the newest start can
            // finish with a new controller.
            this.streamCancellationTokenSource?.Cancel();
            this.streamCancellationTokenSource?.Dispose();
            this.streamCancellationTokenSource = new CancellationTokenSource();
            CancellationToken ct = this.streamCancellationTokenSource.Token;

            // Without a media server session for this server, the attempt ends with no status
            // change and no countdown.
            if (!this.mediaServerSessionService.TryGetMediaServerSessionRecord(this.serverId, out var session))
            {
                return;
            }

            // Effective quality: ForcedQualityLevel unless it is Unknown. For example,
            // QualityLevel Medium with Forced Unknown requests Medium, and Forced Low overrides it
            // to Low.
            var qualityLevel = ForcedQualityLevel == QualityLevel.Unknown ? QualityLevel : ForcedQualityLevel;
            var uri = this.mediaStreamUriService.GetSourceFilterLiveViewUri(
                this.serverId,
                this.Camera.Id.Value,
                ConvertToRequestedQualityLevel(qualityLevel),
                this.UseAudioIfAvailable,
                true,
                session);

            this.log.Debug("Connecting");
            // The countdown is stopped but kept, so it cannot fire during this attempt; if the
            // attempt fails, StartReconnectionTimer restarts the same handler.
            if (this.connectionHandler != null)
            {
                this.log.Debug("Stop reconnection");
                this.connectionHandler.Stop();
            }

            // Awaited without ConfigureAwait, so the final log call resumes on the UI context.
            await this.StartStreamAsync(uri.AbsoluteUri, ct);

            this.LogCameraAddress("Start Stream: ");
        }

        private void UpdatePosterFrameSize()
        {
            // Poster frames are cached per camera, so a camera without an id has no frame to
            // resize.
            if (this.Camera == null || !this.Camera.Id.HasValue)
            {
                return;
            }

            var cachedPosterFrame = this.posterFrameService.GetCachedPosterFrame(this.Camera);
            var cachedSize = Size.Empty;
            if (cachedPosterFrame != null)
            {
                cachedSize = cachedPosterFrame.RequestedSize;
            }

            // Reloads the displayed image from the cache when nothing is cached or the cached
            // frame's requested size differs from the new size. For example, a cached 640×360
            // frame and a 1920×1080 stream trigger a reload; in either case the service is then
            // given the new size.
            if (cachedSize == Size.Empty || cachedSize != this.posterFrameSize)
            {
                this.UpdatePosterFrameFromCache();
            }

            this.posterFrameService.UpdateSize(this.Camera, this.posterFrameSize);
        }

        private void UpdatePosterFrameFromCache()
        {
            if (this.Camera?.Id == null)
            {
                return;
            }

            // When nothing is cached, the current image stays as it is.
            var posterFrame = this.posterFrameService.GetCachedPosterFrame(this.Camera);
            if (posterFrame != null)
            {
                // The image is produced for this control's DPI, so it renders at the right pixel
                // density.
                var dpi = this.GetDpi();
                var image = posterFrame.GetImage(dpi);
                this.PosterFrameImageSource = image;
            }
        }

        private async Task UpdatePosterFrameFromServerAsync()
        {
            if (this.Camera?.Id != null)
            {
                // Keeps the camera from before the await. The result is applied only if the
                // control is still loaded and the same camera is shown, so a late response for a
                // replaced camera is dropped.
                var model = this.Camera;
                PosterFrame posterFrame = await this.posterFrameService.GetPosterFrameAsync(model);
                if (posterFrame != null && this.IsLoaded && this.Camera == model)
                {
                    var dpi = this.GetDpi();
                    var image = posterFrame.GetImage(dpi);
                    this.PosterFrameImageSource = image;
                }
            }
        }

        /// <summary>
        /// When frame dropping is allowed, AllowFrameDropping is added to High.
        /// </summary>
        private H264QualityMode GetH264QualityMode()
        {
            // The result is a flags value: High alone, or High combined with AllowFrameDropping
            // when the rendering setting allows dropping frames.
            if (!this.renderingClientSettings.AllowFrameDropping)
            {
                return H264QualityMode.High;
            }

            return H264QualityMode.High | H264QualityMode.AllowFrameDropping;
        }

        private static RequestedQualityLevel ConvertToRequestedQualityLevel(QualityLevel qualityLevel)
        {
            // Only the three concrete levels map to requested levels. Any other value, such as
            // Unknown when both QualityLevel and ForcedQualityLevel are Unknown, reaches the
            // assertion failure and throws.
            switch (qualityLevel)
            {
                case global::WindowsClientApi.Streaming.MediaStreaming.QualityLevel.HighQuality:
                    return RequestedQualityLevel.High;
                case global::WindowsClientApi.Streaming.MediaStreaming.QualityLevel.MediumQuality:
                    return RequestedQualityLevel.Medium;
                case global::WindowsClientApi.Streaming.MediaStreaming.QualityLevel.LowQuality:
                    return RequestedQualityLevel.Low;
                default:
                    throw Asserter.FailException();
            }
        }

        private void ControlLoaded(object sender, RoutedEventArgs e)
        {
            this.log.Debug("Loaded");

            // These subscriptions are paired with the detaching calls in ControlUnloaded, so each
            // load/unload cycle adds and removes them once.
            this.renderingClientSettings.PropertyChanged += this.RenderingClientSettingsOnPropertyChanged;
            this.mediaServerSessionService.ServerStatusChanged += this.ServerMediaStatusChanged;
            this.SmoothVideoViewModel.PropertyChanged += this.SmoothVideoViewModelOnPropertyChanged;

            // If the view model finished initializing before this handler was subscribed, no event
            // will arrive, so the handler is called directly to trigger the first start.
            if (this.SmoothVideoViewModel.IsInitialized)
            {
                this.SmoothVideoViewModelOnPropertyChanged(this, new PropertyChangedEventArgs(nameof(SmoothVideoViewModel.IsInitialized)));
            }

            this.remoteDesktopService.SubscribeToEvents();

            // Until a stream opens, the poster frame size is the control's laid-out size.
            this.posterFrameSize = new Size(this.ActualWidth, this.ActualHeight);

            DisplayStateMonitor.DisplayStateChanged += this.DisplayStateChanged;
            this.IsVisibleChanged += this.CameraVideoControlIsVisibleChanged;

            if (this.Camera != null)
            {
                // The camera events are first detached and then attached again, so the handlers
                // added by CameraChanged or by an earlier load are not doubled.
                this.Camera.CameraDeleted -= this.CameraDeleted;
                this.Camera.Updated -= this.CameraUpdated;
                this.Camera.Device.MaintenanceStatusUpdated -= this.MaintenanceStatusUpdated;
                this.Camera.Device.NetworkStatusUpdated -= this.NetworkStatusUpdated;
                this.Camera.Device.Updated -= this.DeviceUpdated;
                this.Camera.CameraDeleted += this.CameraDeleted;
                this.Camera.Updated += this.CameraUpdated;
                this.Camera.Device.MaintenanceStatusUpdated += this.MaintenanceStatusUpdated;
                this.Camera.Device.NetworkStatusUpdated += this.NetworkStatusUpdated;
                this.Camera.Device.Updated += this.DeviceUpdated;
            }

            // Sets the initial overlay: status text, then the poster frame with the video hidden
            // unless HideCameraConnectingLabel is enabled.
            this.SetStatusText();
            this.IsShowingPosterFrame = true;
            if (!this.customizationClientSettings.HideCameraConnectingLabel)
            {
                this.IsVideoShowable = false;
            }

            this.liveViewReconnectService.ReconnectCamera += this.OnReconnectCameras;
            // The providers report the camera id, or -1 when there is no camera or it has no id,
            // together with the current serverId.
            this.liveViewReconnectService.SetProviders(
                () => this.Camera == null ? -1 : this.Camera.Id ?? -1,
                () => this.serverId);
        }

        private void ControlUnloaded(object sender, RoutedEventArgs e)
        {
            this.log.Debug("Unloaded");

            this.renderingClientSettings.PropertyChanged -= this.RenderingClientSettingsOnPropertyChanged;
            this.SmoothVideoViewModel.PropertyChanged -= this.SmoothVideoViewModelOnPropertyChanged;
            this.remoteDesktopService.UnsubscribeToEvents();

            this.log.Debug("Closing stream");
            // Cancels any pending start and resets the visual state as CloseStream does, but also
            // forces IsVideoShowable false regardless of the customization setting.
            this.streamCancellationTokenSource?.Cancel();
            this.streamCancellationTokenSource?.Dispose();
            this.streamCancellationTokenSource = null;
            this.GraphState = FilterGraphState.Disposed;
            this.IsShowingPosterFrame = true;
            this.IsVideoShowable = false;

            this.StopReconnectionTimer();

            // Unlike CloseStream, StreamController keeps its value and
            // SmoothVideoViewModel.CloseStream is not called; only this control's handlers are
            // detached from the controller.
            if (this.StreamController != null)
            {
                this.StreamController.StateChanged -= this.OnGraphStateChanged;
                this.StreamController.MediaEnded -= this.OnMediaEnded;
                this.StreamController.GraphError -= this.OnGraphError;
                this.StreamController.SourceFilterReconnectionFailed -= this.OnSourceFilterReconnectionFailed;
                this.StreamController.DeviceReinitializationFailed -= this.OnDeviceReinitializationFailed;
            }

            // The overlay and the remote desktop service release the controller even though this
            // control still holds it.
            if (InformationOverlayModel != null)
            {
                InformationOverlayModel.StreamController = null;
            }

            this.remoteDesktopService.StreamController = null;

            DisplayStateMonitor.DisplayStateChanged -= this.DisplayStateChanged;
            this.IsVisibleChanged -= this.CameraVideoControlIsVisibleChanged;
            this.mediaServerSessionService.ServerStatusChanged -= this.ServerMediaStatusChanged;

            if (this.Camera != null)
            {
                this.Camera.CameraDeleted -= this.CameraDeleted;
                this.Camera.Updated -= this.CameraUpdated;
                this.Camera.Device.MaintenanceStatusUpdated -= this.MaintenanceStatusUpdated;
                this.Camera.Device.NetworkStatusUpdated -= this.NetworkStatusUpdated;
                this.Camera.Device.Updated -= this.DeviceUpdated;
            }

            this.liveViewReconnectService.ReconnectCamera -= this.OnReconnectCameras;
            this.liveViewReconnectService.ResetProviders();
        }

        private StreamConfiguration GetStreamConfiguration(string source)
        {
            // Cameras with mechanical PTZ get their own jitter buffer duration; audio uses a
            // separate setting.
            var jitterBufferDuration = this.IsMechanicalPtzUsed ? this.renderingClientSettings.JitterBufferDurationPtz : this.renderingClientSettings.JitterBufferDuration;
            var sourceFilter = new SourceFilterConfiguration(
                source,
                jitterBufferDuration,
                this.renderingClientSettings.JitterBufferDurationAudio);

            // The decoder targets the display adapter selected in the rendering settings and uses
            // the configured hardware decoding mode and pixel rate limit.
            var decoding = new DecoderConfiguration(
                new DisplayAdapterInformation(
                    this.renderingClientSettings.SelectedDisplayAdapter.DeviceId, 
                    this.renderingClientSettings.SelectedDisplayAdapter.DeviceIndex, 
                    this.renderingClientSettings.SelectedDisplayAdapter.Description),
                this.GetH264QualityMode(),
                this.renderingClientSettings.HardwareDecodingMode,
                this.renderingClientSettings.HardwareDecoderPixelRateLimit,
                false);

            // OverrideColor selects the ST170M matrix coefficients; otherwise BT601 is used.
            var renderer = new RendererConfiguration(this.FillMode, this.Camera.Capabilities.OverrideColor ? MatrixCoefficient.ST170M : MatrixCoefficient.BT601, this.renderingClientSettings.RenderMode);

            VideoTransformConfiguration videoTransform = this.GetVideoTransformConfiguration();

            // The start offset is TimeSpan.Zero, and renderAudio decides whether audio is rendered
            // for this stream.
            return new StreamConfiguration(this.renderAudio, TimeSpan.Zero, sourceFilter, decoding, videoTransform, renderer, this.Camera.Name);
        }

        private VideoTransformConfiguration GetVideoTransformConfiguration()
        {
            // Dewarping takes precedence: a dewarpable view ignores any transform table the camera
            // has.
            if (this.IsViewDewarpable)
            {
                // Dewarp configuration.
                var lensProfile = this.LensProfile / this.NativeImageHeight;
                var dewarpConfiguration = new DewarpConfiguration(this.TiltOrientation, lensProfile, false, null);
                return new VideoTransformConfiguration(dewarpConfiguration);
            }

            // Without dewarping, a camera that supplies a transform table gets stitching from its
            // raw table; otherwise no transform is applied.
            if (this.Camera.Capabilities.HasTransformTable)
            {
                var stitcherConfiguration = new StitcherConfiguration(this.Camera.Capabilities.TransformTable.RawTransformTable);
                return new VideoTransformConfiguration(stitcherConfiguration);
            }

            return VideoTransformConfiguration.NoVideoTransform;
        }

        private void RenderingClientSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only a change of hardware decoding mode or display adapter restarts the stream;
            // other rendering settings take effect on the next start.
            if (args.PropertyName == nameof(this.renderingClientSettings.HardwareDecodingMode) || args.PropertyName == nameof(this.renderingClientSettings.SelectedDisplayAdapter))
            {
                // Invoke runs the restart on the UI thread and keeps the current stream until the
                // new one replaces it.
                this.Dispatcher.Invoke(
                    new Action(
                        () =>
                        {
                            this.TryStartStreaming(true);
                        }));
            }
        }

        private static void EnableRenderInformationOverlayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (CameraVideoControl)d;
            // Relies on InformationOverlayModel, which the constructor sets; this callback runs
            // only on changes, not for the default value.
            control.InformationOverlayModel.IsEnabled = (bool)e.NewValue;
        }

        private void SmoothVideoViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case nameof(this.SmoothVideoViewModel.IsInitialized):
                    // A start is triggered only when initialization completes and the view model
                    // has no controller yet, so an existing stream is not replaced.
                    if (this.SmoothVideoViewModel.IsInitialized && this.SmoothVideoViewModel.StreamController == null)
                    {
                        this.TryStartStreaming(false);
                    }

                    return;

                case nameof(this.SmoothVideoViewModel.VideoSurfaceSize):
                    // Mirrors the view model's surface size into this control's property, whose
                    // bindings update their source on every change by default.
                    this.VideoSurfaceSize = this.SmoothVideoViewModel.VideoSurfaceSize;
                    break;
            }
        }
    }
}
