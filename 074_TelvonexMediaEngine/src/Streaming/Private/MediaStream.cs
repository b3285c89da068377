/*
 * Drives one video stream's DirectShow graph from managed code. Public members turn playback,
 * volume, position, zoom and PTZ requests into work items on a single AsyncDispatcher, and those
 * work items call into a DirectShowBridge that OpenInternal creates. Most getters return cached
 * values that UpdateStreamProperties copies from the bridge, so a setter's effect shows only after
 * a later refresh, a graph Complete event or a synchronized Pause. Open and Close coordinate
 * through isClosingLock: while a close is pending, BeginOpen holds its work item back, and
 * CloseInternal queues it once the old graph is released. Graph events from the bridge update
 * GraphState and are then forwarded to GraphEventCallback.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Media.Imaging;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Redaction;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Utility;
using MediaEngine_Intermediate_DirectShow;
using MediaEngine_Intermediate_Utility;
using MediaEngine_Intermediate_WindowHandling;

namespace Telvonex.MediaEngine.Streaming.Private
{
    /// <summary>
    /// Each instance is given the render surface window handle at construction and destroys that
    /// window on the worker when disposed.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal class MediaStream : IStreamRuntimeControl, IDisposable, IPtzStateHandler
    {
        #region Fields

        /// <summary>
        /// Sent to the bridge while muted. It is lower than anything ConvertToDirectShowVolume
        /// gives for 0 to 100, because 0 maps to -5000.
        /// </summary>
        private const Int32 MinVolume = -10000;
        private readonly nint renderSurfaceHandle;
        /// <summary>
        /// Worker queue through which most bridge calls pass. Its constructor receives
        /// UpdateStreamProperties.
        /// </summary>
        private readonly AsyncDispatcher directShowDispatcher;
        /// <summary>
        /// Guards isClosing, postponedOpenOperation and the release of the bridge in
        /// DeleteUnmanagedResources.
        /// </summary>
        private readonly Object isClosingLock = new Object();

        /// <summary>
        /// Null before the first open and after DeleteUnmanagedResources, which is why calls on it
        /// are null-conditional throughout.
        /// </summary>
        private DirectShowBridge directShowBridge;
        /// <summary>
        /// Created by TryInitializeVideoTransform only when the configuration enables dewarping,
        /// and disposed before the bridge.
        /// </summary>
        private DewarpController dewarpRuntimeControl;
        /// <summary>
        /// Created by TryInitializeVideoTransform only when the configuration enables redaction,
        /// and disposed before the bridge.
        /// </summary>
        private RedactionController redactionRuntimeControl;
        private Boolean isMuted;
        /// <summary>
        /// True from Close until CloseInternal has released the graph; WhenNotClosing skips its
        /// work while this is set.
        /// </summary>
        private Boolean isClosing;

        /// <summary>
        /// Last requested volume, kept while muted so that unmuting can restore it.
        /// </summary>
        private Int32 currentVolume;
        /// <summary>
        /// Latest requested seek target not yet confirmed by PositionChangedCallback; the position
        /// getters prefer it over positionInTicks.
        /// </summary>
        private Int64? pendingPositionInTicks;
        private Int64 positionInTicks;
        /// <summary>
        /// Open work item held back by BeginOpen during a close; Close discards it and
        /// CloseInternal queues it.
        /// </summary>
        private WorkItem postponedOpenOperation;
        /// <summary>
        /// Set in BeginOpen and reported through GetMetrics.
        /// </summary>
        private String decodingDeviceDescription;

        /// <summary>
        /// Bridge state copied by UpdateStreamProperties; the matching getters read these fields
        /// instead of querying the bridge.
        /// </summary>
        private DigitalPtzState cachedPtzState;
        private Double cachedPlaybackRate = 1;
        private FillMode cachedFillMode;

        #endregion Fields

        #region Constructors

        public MediaStream (nint renderSurfaceHandle)
        {
            this.renderSurfaceHandle = renderSurfaceHandle;
            this.directShowDispatcher = new AsyncDispatcher(this.UpdateStreamProperties);
        }

        #endregion Constructors

        #region Properties

        public Rect DestinationRectangle { get; private set; }

        public Rect SourceRectangle { get; private set; }

        public FilterGraphState GraphState { get; private set; } = FilterGraphState.Closed;

        public IDewarpController DewarpRuntimeControl => this.dewarpRuntimeControl;

        public IRedactionController RedactionRuntimeControl => this.redactionRuntimeControl;

        /// <summary>
        /// The getter reads the mode cached at the last refresh, while the setter only queues the
        /// change, so a read right after a set can still return the old mode.
        /// </summary>
        public FillMode FillMode
        {
            get
            {
                return this.cachedFillMode;
            }

            set
            {
                this.directShowDispatcher.EnqueueWorkItem(() => this.directShowBridge?.SetFillMode(value),
                    description: "FillMode");
            }
        }

        public Boolean IsHardwareDecodingActive { get; private set; }
        public Boolean HasAudio { get; private set; }
        public Boolean HasVideo => true;

        /// <summary>
        /// Muting queues MinVolume, and unmuting reapplies currentVolume through the Volume setter.
        /// With no bridge yet only the flag is stored, and OpenInternal applies it later.
        /// </summary>
        public Boolean IsMuted
        {
            get => this.isMuted;

            set
            {
                this.isMuted = value;
                if (this.directShowBridge == null)
                {
                    return;
                }

                if (this.isMuted)
                {
                    this.directShowDispatcher.EnqueueWorkItem(() => this.directShowBridge?.SetVolume(MinVolume),
                        description: "IsMuted");
                }
                else
                {
                    this.Volume = this.currentVolume;
                }
            }
        }

        public Size DecodedVideoSize { get; private set; }

        public Size RenderedVideoSize { get; private set; }

        public GraphEventDelegate GraphEventCallback { get; set; }

        /// <summary>
        /// Stream metrics.
        /// </summary>
        public StreamMetrics Metrics { get; private set; }

        /// <summary>
        /// While a seek is pending this returns the requested ticks rather than the last position
        /// read from the bridge.
        /// </summary>
        public TimeSpan Position
        {
            get => TimeSpan.FromTicks(this.pendingPositionInTicks ?? this.positionInTicks);
            set => this.EnqueuePositionChange(value.Ticks);
        }

        /// <summary>
        /// Reads and writes the same tick fields as Position, viewed as a UTC DateTime.
        /// </summary>
        public DateTime UtcPosition
        {
            get => new DateTime(this.pendingPositionInTicks ?? this.positionInTicks, DateTimeKind.Utc);

            set
            {
                // Only UTC values with non-negative ticks are accepted.
                Parameter.Requires(value.Kind == DateTimeKind.Utc, nameof(this.UtcPosition));
                Parameter.Requires(value.Ticks > -1, nameof(this.UtcPosition));

                this.EnqueuePositionChange(value.Ticks);
            }
        }

        /// <summary>
        /// Queries the bridge on the calling thread under the closing lock, not through the worker.
        /// The result is null when the graph is unavailable, a close is pending or the bridge
        /// returns no value.
        /// </summary>
        public DateTime? CurrentUtcPositionFromRenderer
        {
            get
            {
                if (this.IsGraphUnavailable)
                {
                    return null;
                }

                var utcTicks = this.WhenNotClosing(_ => this.directShowBridge?.GetCurrentUtcPositionFromRenderer());
                if (utcTicks.HasValue)
                {
                    return new DateTime(utcTicks.Value, DateTimeKind.Utc);
                }

                return null;
            }
        }

        /// <summary>
        /// As with FillMode, the getter returns the rate cached at the last refresh, not the value
        /// just set.
        /// </summary>
        public Double PlaybackRate
        {
            get
            {
                return this.cachedPlaybackRate;
            }

            set
            {
                this.directShowDispatcher.EnqueueWorkItem(() => (Int32?)this.directShowBridge?.SetPlaybackRate(value),
                    description: "PlaybackRate");
            }
        }

        /// <summary>
        /// Asks Win32 for the surface's client size; a failed query gives 0 x 0.
        /// </summary>
        public Size RenderSurfaceSize
        {
            get
            {
                var size = Size.Empty;
                if (!Win32Utility.GetClientSurfaceSize(this.renderSurfaceHandle, ref size))
                {
                    return new Size(0, 0);
                }

                return size;
            }
        }

        /// <summary>
        /// The value is stored even while muted but is sent to the bridge only when not muted.
        /// Example: 80 converts to -50 * 20 = -1000.
        /// </summary>
        public Int32 Volume
        {
            get
            {
                return this.currentVolume;
            }

            set
            {
                this.currentVolume = value;

                if (this.isMuted)
                {
                    return;
                }

                var volume = ConvertToDirectShowVolume(value);
                this.directShowDispatcher.EnqueueWorkItem(
                    () => (Boolean?)this.directShowBridge?.SetVolume(volume),
                    description: "Volume");
            }
        }

        public Double ZoomLevel { get; private set; }

        /// <summary>
        /// Each read builds a new PtzState, using DigitalPtzState.DefaultState until a refresh has
        /// cached a bridge state. A null value that is set is sent as the default state.
        /// </summary>
        public PtzState PtzState
        {
            get
            {
                if (this.cachedPtzState == null)
                {
                    return new PtzState(DigitalPtzState.DefaultState);
                }

                return new PtzState(this.cachedPtzState);
            }

            set
            {
                this.directShowDispatcher.EnqueueWorkItem(
                    () => { this.directShowBridge?.SetDigitalZoomState(value?.DigitalPtzState ?? DigitalPtzState.DefaultState); },
                    description: "PtzState");
            }
        }

        public Boolean IsBuffering { get; private set; }

        /// <summary>
        /// True for Unavailable and for any state with a higher numeric value, so this relies on
        /// the enum's ordering.
        /// </summary>
        private Boolean IsGraphUnavailable => (Int32)this.GraphState >= (Int32)FilterGraphState.Unavailable;

        #endregion Properties

        #region Methods

        #region Methods Referenced by Properties

        /// <summary>
        /// Runs on the worker; a failed update is logged with the bridge's last error and is not
        /// thrown.
        /// </summary>
        public void UpdateRenderSurfaceGeometry()
        {
            this.directShowDispatcher.EnqueueWorkItem(delegate
            {
                if (this.directShowBridge == null)
                {
                    return;
                }

                if (!this.directShowBridge.UpdateRenderSurfaceGeometry())
                {
                    Log.Error(this.directShowBridge.GetLastError().Message);
                }
            });
        }

        /// <summary>
        /// During a close the open is not queued yet. The returned WorkItem is held and later
        /// queued by CloseInternal, so the caller's callback runs after the old graph is gone. The
        /// check and the store both happen under the lock, so CloseInternal cannot miss the held
        /// item.
        /// </summary>
        public IAsyncResult BeginOpen(StreamConfiguration streamConfiguration, AsyncCallback callback)
        {
            lock (this.isClosingLock)
            {
                if (this.isClosing)
                {
                    // postpone opening the stream until closing is completed
                    Log.Debug("Closing in progress, postponing the open operation.");
                    this.postponedOpenOperation = this.CreateOpenWorkItem(streamConfiguration, callback);
                    return this.postponedOpenOperation;
                }

                decodingDeviceDescription = streamConfiguration.DecoderConfiguration.DecoderDeviceInformation.DeviceDescription;
                return this.Open(streamConfiguration, callback);
            }
        }

        /// <summary>
        /// Queues OpenInternal without checking isClosing; BeginOpen is the entry point that
        /// respects a pending close.
        /// </summary>
        public IAsyncResult Open(StreamConfiguration streamConfiguration, AsyncCallback callback)
        {
            return this.directShowDispatcher.EnqueueWorkItem(
                () => this.OpenInternal(this.directShowDispatcher, streamConfiguration), callback, description: "Open");
        }

        public void SetCenterPoint(Point point)
        {
            this.directShowDispatcher.EnqueueWorkItem(
                () => { this.directShowBridge?.SetCenterPoint(point.X, point.Y); },
                description: "SetCenterPoint");
        }

        /// <summary>
        /// Sets isClosing before queueing, so WhenNotClosing callers stop adding work at once, and
        /// drops any open postponed earlier. CloseInternal clears the flag on the worker.
        /// </summary>
        public void Close()
        {
            lock (this.isClosingLock)
            {
                this.postponedOpenOperation = null;
                this.isClosing = true;

                this.directShowDispatcher.EnqueueWorkItemAfterClear(
                    this.CloseInternal,
                    description: "Close");
            }
        }

        /// <summary>
        /// Creates a <see cref="WorkItem"/> instance that will open this instance with
        /// the supplied <paramref name="streamConfiguration"/>. The work item is not associated with
        /// any dispatcher, i.e. it will not be queued.
        /// </summary>
        /// <param name="streamConfiguration">The configuration information for the
        /// open operation.</param>
        /// <param name="callback">The callback to invoke on completion.</param>
        /// <returns>A <see cref="WorkItem"/> which does not have an associated asynchronous
        /// execution context (AEC).</returns>
        public WorkItem CreateOpenWorkItem(StreamConfiguration streamConfiguration, AsyncCallback callback)
        {
            return AsyncDispatcher.CreateWorkItem(
                () => this.OpenInternal(this.directShowDispatcher, streamConfiguration),
                callback, description: "Postponed Open WorkItem");
        }

        /// <summary>
        /// Order matters here. The external callback is cleared so no further events reach the
        /// owner, Close queues the teardown, and the window is destroyed in a work item queued
        /// after the close. Only then is the dispatcher disposed.
        /// </summary>
        public void Dispose()
        {
            Log.Debug("Disposing");
            this.GraphEventCallback = null;
            this.Close();
            this.directShowDispatcher.EnqueueWorkItem(() =>
            {
                RenderSurfaceInterface.DestroyWindow(this.renderSurfaceHandle);
            });
            this.directShowDispatcher.Dispose();
        }

        #endregion Methods Referenced by Properties

        #region Methods Referenced by Interfaces

        /// <summary>
        /// Calls the bridge directly on the calling thread, bypassing both the worker queue and the
        /// closing check.
        /// </summary>
        public void ForcePause()
        {
            this.directShowBridge?.Pause();
        }

        /// <summary>
        /// Captured on the calling thread under the closing lock. Returns null when the graph is
        /// unavailable, a close is pending or no bridge exists.
        /// </summary>
        public BitmapSource GetSnapshot()
        {
            if (this.IsGraphUnavailable)
            {
                return null;
            }

            return this.WhenNotClosing(_ => this.GetSnapshotInternal());
        }

        /// <summary>
        /// Falls back to (0, 0) when the graph is unavailable, a close is pending or no bridge
        /// exists.
        /// </summary>
        public Point GetImageCoordinates(Point imagePoint)
        {
            if (this.IsGraphUnavailable)
            {
                return new Point(0, 0);
            }

            return this.WhenNotClosing(
                desc => this.directShowBridge?.GetImageCoords(imagePoint) ?? new Point(0, 0));
        }

        /// <summary>
        /// With synchronizePosition, the pause and a property refresh run as one work item and the
        /// call waits for it, so the cached properties are refreshed by the time it returns.
        /// Without it the pause is only queued. Nothing happens while closing.
        /// </summary>
        public void Pause(Boolean synchronizePosition)
        {
            Action synchronizedPause = null;
            String synchronizedDescription = null;
            this.WhenNotClosing(desc =>
            {
                Action pause = () =>
                {
                    this.directShowBridge?.Pause();
                };

                if (synchronizePosition)
                {
                    // Multicast delegate: the refresh runs after the pause, within the same work
                    // item.
                    pause += this.UpdateStreamProperties;
                    synchronizedPause = pause;
                    synchronizedDescription = desc;

                    return;
                }

                this.EnqueueWorkItem(pause, desc);
            });

            if (synchronizedPause != null)
            {
                // Do work in the worker thread and wait until that's done before returning. The
                // wait happens outside the closing lock, which the worker may need.
                this.directShowDispatcher.DoWorkItem(synchronizedPause, synchronizedDescription);
            }
        }

        /// <summary>
        /// desc is WhenNotClosing's CallerMemberName, here "Play", and becomes the work item's
        /// description.
        /// </summary>
        public void Play()
        {
            this.WhenNotClosing(desc =>
            {
                this.EnqueueWorkItem(() => this.directShowBridge?.Run(), desc);
            });
        }

        public void RepaintVideo()
        {
            this.WhenNotClosing(
                desc => this.EnqueueWorkItem(() => this.directShowBridge?.RepaintVideo(), desc));
        }

        /// <summary>
        /// Queued like Play; frames is passed to the bridge unchanged.
        /// </summary>
        public void Step(UInt32 frames)
        {
            this.WhenNotClosing(desc =>
            {
                Action step = () => { this.directShowBridge?.Step(frames); };
                this.EnqueueWorkItem(step, desc);
            });
        }

        public void Stop()
        {
            this.WhenNotClosing(desc => this.EnqueueWorkItem(() => this.directShowBridge?.Stop(), desc));
        }

        /// <summary>
        /// Not guarded by the closing check. Point coordinates are truncated to Int32, so 10.7
        /// becomes 10.
        /// </summary>
        public void Zoom(Point p, Double level, Boolean zoomTowardsMouseCursor)
        {
            this.directShowDispatcher.EnqueueWorkItem(
                () =>
                {
                    this.directShowBridge?.SetZoom((Int32)p.X, (Int32)p.Y, level, zoomTowardsMouseCursor);
                },
                description: "Zoom");
        }

        #endregion Methods Referenced by Interfaces

        #region Private Methods

        /// <summary>
        /// Does nothing when no bridge exists, so it can be called again after a close. The
        /// controllers are disposed before the bridge they were built from, and the dispatcher's
        /// reference to the bridge is cleared before the bridge is disposed. Non-fatal errors are
        /// logged and rethrown.
        /// </summary>
        private void DeleteUnmanagedResources()
        {
            lock (this.isClosingLock)
            {
                if (this.directShowBridge == null)
                {
                    return;
                }

                this.dewarpRuntimeControl?.Dispose();
                this.redactionRuntimeControl?.Dispose();
                this.dewarpRuntimeControl = null;
                this.redactionRuntimeControl = null;

                Log.Debug("Deallocating graph manager");

                // Unwind whatever was opened
                // Parameters: None
                // Result Code: None
                try
                {
                    this.directShowDispatcher.SetDirectShowGraphManager(null);
                    this.GraphState = FilterGraphState.Closed;
                    this.directShowBridge?.Dispose();
                    this.directShowBridge = null;
                }
                catch (Exception exception)
                when (exception.IsNotFatal())
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Releases the graph first, then under the lock clears isClosing and hands any postponed
        /// open back to the worker queue. CloseAndThrowException also calls this when an open
        /// fails.
        /// </summary>
        private void CloseInternal()
        {
            this.DeleteUnmanagedResources();

            lock (this.isClosingLock)
            {
                this.isClosing = false;
                WorkItem workItem = this.postponedOpenOperation;
                this.postponedOpenOperation = null;
                if (workItem == null)
                {
                    return;
                }

                Log.Debug("Enqueueing the postponed open operation on worker thread");
                this.directShowDispatcher.EnqueueWorkItem(workItem);
            }
        }

        /// <summary>
        /// Releases any earlier graph first, so opening again without closing replaces the old
        /// graph. If Open or the preroll pause fails, CloseAndThrowException throws, the stream is
        /// left closed and the later steps are skipped.
        /// </summary>
        private void OpenInternal(AsyncDispatcher dispatcher, StreamConfiguration streamConfiguration)
        {
            this.DeleteUnmanagedResources();

            // Stays Opening until a StateChange event or DeleteUnmanagedResources changes it.
            this.GraphState = FilterGraphState.Opening;
            this.directShowBridge = new DirectShowBridge(this.InternalGraphEventCallback);

            ReportMediaStreamStartUp(streamConfiguration);
            if (!this.directShowBridge.Open(streamConfiguration, this.renderSurfaceHandle))
            {
                this.CloseAndThrowException(streamConfiguration, "Failed to open stream");
            }

            if (this.TryInitializeVideoTransform(streamConfiguration.VideoTransformConfiguration))
            {
                Log.Debug("Video transform successfully initialized");
            }

            // Ensure we preroll the stream. Failure to do so here would leave us in an inconsistent
            // state, were we would ignore commands such as Play, as they require the worker to have
            // pre-rolled.
            if (!this.directShowBridge.Pause())
            {
                this.CloseAndThrowException(streamConfiguration, "Initial pause state transition timed out or failed");
            }

            this.directShowBridge.UpdateRenderSurfaceGeometry();
            // The dispatcher receives the bridge only after a successful preroll.
            dispatcher.SetDirectShowGraphManager(this.directShowBridge);

            Log.Info("Stream opened. Filter graph identifier: {0}", this.directShowBridge.GetLogId());

            if (streamConfiguration.IsUsingNewRecordingApi)
            {
                Log.Debug("Using absolute UTC positioning");
            }

            // Applies any volume or mute requested before the bridge existed, since those setters
            // had no effect without one. Example: currentVolume 60 gives -50 * 40 = -2000.
            var startVolume = this.isMuted ? MinVolume : ConvertToDirectShowVolume(this.currentVolume);
            this.directShowBridge.SetVolume(startVolume);
            this.HasAudio = this.directShowBridge.HasAudio();

            // Only logged here; a close requested during the open is left to the CloseInternal
            // work item that Close queued.
            lock (this.isClosingLock)
            {
                if (this.isClosing)
                {
                    Log.Debug("Open succeeded while closing");
                }
            }
        }

        /// <summary>
        /// Complete refreshes the cached properties, and StateChange carries the new state in
        /// param1. Every event, handled or not, is then passed on to GraphEventCallback with its
        /// original arguments.
        /// </summary>
        private void InternalGraphEventCallback(Int32 eventCode, Int32 param1, Int32 param2)
        {
            switch ((GraphEventCode)eventCode)
            {
                case GraphEventCode.Complete:
                    this.UpdateStreamProperties();
                    break;

                case GraphEventCode.StateChange:
                    this.GraphState = (FilterGraphState)param1;
                    break;
            }

            // Call external event callback
            this.GraphEventCallback?.Invoke(eventCode, param1, param2);
        }

        /// <summary>
        /// Always throws. The bridge's last error is read before CloseInternal disposes the bridge,
        /// because the bridge is null afterwards. The logged line includes the source's token only
        /// in the redacted form from ExtractTokenFromSource.
        /// </summary>
        private void CloseAndThrowException(StreamConfiguration configuration, String managedContext)
        {
            var token = ExtractTokenFromSource(configuration.SourceFilterConfiguration.Source);
            var containsVideoTransformConfiguration = configuration.VideoTransformConfiguration != VideoTransformConfiguration.NoVideoTransform;
            var lastError = this.directShowBridge.GetLastError();
            var message = lastError.Message + "/" + managedContext;

            Log.Warn(Txt.Invariant(
                $"Tearing down client-side media streaming pipeline for camera ",
                $"'{configuration.CameraName}' with error: '{message}'. ",
                $"Dumping configuration: ",
                $"{nameof(configuration.IsUsingNewRecordingApi)}={configuration.IsUsingNewRecordingApi} ",
                $"{nameof(containsVideoTransformConfiguration)}={containsVideoTransformConfiguration} ",
                $"{nameof(configuration.InitialPosition)}={configuration.InitialPosition} ",
                $"{nameof(configuration.InitialUtcPosition)}={configuration.InitialUtcPosition} ",
                $"{nameof(configuration.InitialPlaybackRate)}={configuration.InitialPlaybackRate} ",
                $"{token}"));

            this.CloseInternal();

            throw new MediaStreamException(lastError);
        }

        /// <summary>
        /// Called by synchronized Pause and on graph Complete events, and also handed to the
        /// dispatcher's constructor. It copies each queried value into the properties and cached
        /// fields that the getters read, and does nothing when no bridge exists.
        /// </summary>
        private void UpdateStreamProperties()
        {
            if (this.directShowBridge == null)
            {
                return;
            }

            this.positionInTicks = this.directShowBridge.GetPosition();
            this.SourceRectangle = this.directShowBridge.GetSourceRectangle();
            this.DestinationRectangle = this.directShowBridge.GetDestinationRectangle();
            this.IsHardwareDecodingActive = this.directShowBridge.GetHWDecodingStatus();
            this.DecodedVideoSize = this.directShowBridge.GetDecodedVideoSize();
            this.ZoomLevel = this.directShowBridge.GetZoomLevel();
            this.directShowBridge.GetVolume();
            this.RenderedVideoSize = this.directShowBridge.GetRenderedVideoSize();
            this.Metrics = this.GetMetrics();
            this.IsBuffering = this.directShowBridge.IsBuffering();
            this.cachedPtzState = this.directShowBridge.GetDigitalZoomState();
            this.cachedPlaybackRate = this.directShowBridge.GetPlaybackRate();
            this.cachedFillMode = this.directShowBridge.GetFillMode();
        }

        /// <summary>
        /// Sets pendingPositionInTicks at once, so the getters report the target immediately. Each
        /// queued item seeks only if it is still the latest request; otherwise it returns -1.
        /// Example: setting 100 and then 200 before the worker runs makes the first item see 200
        /// and return -1, while the second seeks to 200.
        /// </summary>
        private void EnqueuePositionChange(Int64 ticks)
        {
            this.pendingPositionInTicks = ticks;
            this.directShowDispatcher.EnqueueWorkItem(
                () =>
                    {
                        if (this.pendingPositionInTicks == ticks)
                        {
                            this.directShowBridge?.SetPosition(ticks);
                            return ticks;
                        }

                        // The last postion reported is the only one we care about, skip all earlier ones:
                        return -1;
                    },
                this.PositionChangedCallback,
                true);
        }

        /// <summary>
        /// Moves the pending target into positionInTicks only when the completed item's result
        /// equals the current pending value; a -1 result or a newer request leaves it pending. In
        /// the example above, the callback for 200 sets positionInTicks to 200 and clears the
        /// pending value.
        /// </summary>
        private void PositionChangedCallback(IAsyncResult ar)
        {
            if (!(ar is WorkItem completedWorkItem) || !(completedWorkItem.Result is Int64 ticks))
            {
                return;
            }

            if (this.pendingPositionInTicks.HasValue && this.pendingPositionInTicks.Value == ticks)
            {
                this.positionInTicks = this.pendingPositionInTicks.Value;
                this.pendingPositionInTicks = null;
            }
        }

        /// <summary>
        /// Returns true whenever a transform configuration is present, even if neither dewarping
        /// nor redaction is enabled.
        /// </summary>
        private Boolean TryInitializeVideoTransform(VideoTransformConfiguration videoTransformConfiguration)
        {
            if (videoTransformConfiguration == VideoTransformConfiguration.NoVideoTransform)
            {
                return false;
            }

            var dewarpConfiguration = videoTransformConfiguration.DewarpConfiguration;
            if (dewarpConfiguration != DewarpConfiguration.NoDewarp)
            {
                this.dewarpRuntimeControl = new DewarpController(this.directShowBridge, dewarpConfiguration);
            }

            if (videoTransformConfiguration.RedactionConfiguration != RedactionConfiguration.NoRedaction)
            {
                this.redactionRuntimeControl = new RedactionController(this.directShowBridge?.GetRedactionControlProxyBridge());
            }

            return true;
        }

        /// <summary>
        /// Linear mapping of 50 per step below 100: 100 gives 0, 50 gives -2500 and 0 gives -5000.
        /// </summary>
        private static Int32 ConvertToDirectShowVolume(Int32 volume)
        {
            return -50 * (100 - volume);
        }

        /// <summary>
        /// Runs the action under isClosingLock, so Close cannot start while it runs. While closing
        /// it returns default(T), for example null for GetSnapshot. description receives the
        /// calling member's name.
        /// </summary>
        private T WhenNotClosing<T>(Func<String, T> action, [CallerMemberName] String description = "")
        {
            lock (this.isClosingLock)
            {
                if (this.isClosing)
                {
                    return default(T);
                }

                return action(description);
            }
        }

        /// <summary>
        /// Same check without a result; any work item queued here enters the queue before Close can
        /// take the lock.
        /// </summary>
        private void WhenNotClosing(Action<String> action, [CallerMemberName] String description = "")
        {
            lock (this.isClosingLock)
            {
                if (this.isClosing)
                {
                    return;
                }

                action(description);
            }
        }

        private PtzState GetPtzState()
        {
            return this.directShowBridge == null ? null : new PtzState(this.directShowBridge.GetDigitalZoomState());
        }

        private void EnqueueWorkItem(Action action, [CallerMemberName] String description = "")
        {
            this.directShowDispatcher.EnqueueWorkItem(action, description: description);
        }

        /// <summary>
        /// Freezing makes the bitmap read-only, so threads other than the one that created it can
        /// use it.
        /// </summary>
        private BitmapSource GetSnapshotInternal()
        {
            var snapshot = this.directShowBridge?.GetCurrentImage();
            snapshot?.Freeze();
            return snapshot;
        }

        /// <summary>
        /// Null when no bridge exists; the device description comes from the last BeginOpen.
        /// </summary>
        private StreamMetrics GetMetrics()
        {
            if (this.directShowBridge == null)
            {
                return null;
            }

            return new StreamMetrics(
                this.directShowBridge.GetRenderFrameRate(),
                this.directShowBridge.GetReceivedFrameRate(),
                this.directShowBridge.GetTargetFrameRate(),
                this.directShowBridge.GetDroppedFrames(),
                this.directShowBridge.GetHWDecodingStatus(),
                this.directShowBridge.GetJitterBufferDuration(),
                this.directShowBridge.GetMissingFrames(),
                this.directShowBridge.GetRenderMargin(),
                this.directShowBridge.GetRenderMarginMin(),
                this.directShowBridge.GetVideoCodecName(),
                this.directShowBridge.GetAudioCodecName(),
                this.directShowBridge.GetTimestampAdjustment(),
                this.directShowBridge.GetTimestampAdjustmentSpan(),
                this.directShowBridge.GetVideoBitrate(),
                this.directShowBridge.GetCaptureJitter(),
                this.directShowBridge.GetGraphTime(),
                this.directShowBridge.GetTimeToHttpConnection(),
                this.directShowBridge.GetTimeToFirstNonPreroll(),
                decodingDeviceDescription);
        }

        /// <summary>
        /// Logs the source with everything from "key=" onward cut off and the token value redacted,
        /// and the message then appends a fixed key=nonce= text. Example: "a?token=abc&amp;key=xyz"
        /// is cut to "a?token=abc&amp;", and its token segment becomes "token=&lt;redacted&gt;",
        /// giving "a?token=&lt;redacted&gt;&amp;".
        /// </summary>
        private static void ReportMediaStreamStartUp(StreamConfiguration configuration)
        {
            String source = configuration.SourceFilterConfiguration.Source;
            var nonceIndex = source.IndexOf("key=", StringComparison.Ordinal);
            var sourceWithoutKey = nonceIndex == -1 ? source : source.Remove(nonceIndex);
            var tokenIndex = sourceWithoutKey.IndexOf("token", StringComparison.Ordinal);
            if (tokenIndex != -1)
            {
                var tokenEnd = sourceWithoutKey.IndexOf('&', tokenIndex);
                // Keeps the remainder starting at the '&' after the token, or nothing when the
                // token runs to the end.
                var rest = tokenEnd == -1 ? String.Empty : sourceWithoutKey.Substring(tokenEnd);
                sourceWithoutKey = sourceWithoutKey.Substring(0, tokenIndex) + ExtractTokenFromSource(sourceWithoutKey) + rest;
            }

            var cameraName = configuration.CameraName;

            Log.Info(Txt.Invariant(
                $"Opening stream from camera '{cameraName}' with source ",
                $"'{sourceWithoutKey}key=nonce='"));
        }

        /// <summary>
        /// Takes the first "token" occurrence up to the next '&amp;' or the end, and replaces
        /// whatever follows its first '=' with &lt;redacted&gt;. The result is empty when there is
        /// no "token", and the fragment is unchanged when it has no '='. Example:
        /// "a?x=1&amp;token=abc&amp;y=2" gives "token=&lt;redacted&gt;".
        /// </summary>
        private static String ExtractTokenFromSource(String source)
        {
            var tokenValue = String.Empty;
            var index = source.IndexOf("token", StringComparison.Ordinal);
            if (index != -1)
            {
                var s = source.Substring(index);
                var amp = s.IndexOf('&', StringComparison.Ordinal);

                // need to handle the case where token is the last token (i.e. no switch later in the string)
                tokenValue = amp == -1 ? s : s.Substring(0, amp);

                var equals = tokenValue.IndexOf('=');
                if (equals != -1)
                {
                    tokenValue = tokenValue.Substring(0, equals + 1) + "<redacted>";
                }
            }

            return tokenValue;
        }

        #endregion Private Methods

        #endregion Methods
    }
}
