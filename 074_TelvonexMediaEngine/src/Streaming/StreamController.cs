/*
 * Adapts an IStreamRuntimeControl to IStreamController for one render surface. Most properties and
 * commands are forwarded straight to the runtime control, and graph notifications are turned into
 * .NET events. The constructor builds a GraphEventPropagator from the private On* handlers and
 * installs it as the runtime control's GraphEventCallback. Each handler then raises the matching
 * event with this controller as the sender. PTZ state goes to the dewarp controller when one
 * exists, and to the runtime control itself otherwise.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Redaction;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using MediaEngine_Intermediate_DirectShow;

namespace Telvonex.MediaEngine.Streaming
{
    internal class StreamController : IStreamController
    {
        /// <summary>
        /// Every forwarding member uses this field, and the constructor overwrites its
        /// GraphEventCallback, which replaces any callback set earlier.
        /// </summary>
        private readonly IStreamRuntimeControl streamRuntimeControl;
        /// <summary>
        /// The handler is chosen once at construction, so a dewarp controller that appears later is
        /// not picked up.
        /// </summary>
        private readonly IPtzStateHandler ptzStateHandler;

        public StreamController(IStreamRuntimeControl streamRuntimeControl, RenderSurfaceId id, StreamConfiguration configuration){
            Parameter.RequiresNotNull(streamRuntimeControl);
            Parameter.RequiresNotNull(id);
            Parameter.RequiresNotNull(configuration);

            SurfaceId = id;

            this.streamRuntimeControl = streamRuntimeControl;
            // DewarpController reads the field assigned just above, so these two lines must stay
            // in this order. When there is no dewarp controller, the explicit cast throws
            // InvalidCastException if the runtime control does not implement IPtzStateHandler.
            ptzStateHandler = DewarpController ?? (IPtzStateHandler) streamRuntimeControl;

            Configuration = configuration;
            // This goes through the PlaybackRate setter, so the initial rate is pushed into the
            // runtime control before the graph event callback is attached.
            PlaybackRate = configuration.InitialPlaybackRate;

            // The argument order must match the propagator's constructor parameters. Swapping two
            // handlers with the same signature, such as OnMediaEnded and OnQualityChanged, would
            // still compile but would raise the wrong events.
            var graphEventPropagator = new GraphEventPropagator(OnBufferingChanged,
                                                                OnGraphError,
                                                                OnMediaEnded,
                                                                OnQualityChanged,
                                                                OnSourceFilterReconnectionFailed,
                                                                OnDeviceReinitializationFailed,
                                                                OnGraphStateChanged,
                                                                OnFrameStepCompleted);
            // The callback is attached last, so any graph event finds SurfaceId and the fields
            // already set.
            streamRuntimeControl.GraphEventCallback = graphEventPropagator.GraphEvent;
        }

        public event EventHandler<BufferingChangedEventArgs> BufferingChanged;
        public event EventHandler<FrameStepCompletedEventArgs> FrameStepCompleted;
        public event EventHandler<GraphErrorEventArgs> GraphError;
        public event EventHandler<MediaEndedEventArgs> MediaEnded;
        public event EventHandler<EventArgs> QualityChanged;
        public event EventHandler<EventArgs> SourceFilterReconnectionFailed;
        public event EventHandler<EventArgs> DeviceReinitializationFailed;
        public event EventHandler<GraphStateChangedEventArgs> StateChanged;

        public StreamConfiguration Configuration { get; }
        public StreamMetrics Metrics => streamRuntimeControl.Metrics;
        public IDewarpController DewarpController => streamRuntimeControl.DewarpRuntimeControl;
        public IRedactionController RedactionController => streamRuntimeControl.RedactionRuntimeControl;

        public bool HasAudio => streamRuntimeControl.HasAudio;
        public bool HasVideo => streamRuntimeControl.HasVideo;
        public bool IsMuted
        {
            get => streamRuntimeControl.IsMuted;
            set => streamRuntimeControl.IsMuted = value;
        }

        public Size DecodedVideoSize => streamRuntimeControl.DecodedVideoSize;
        public Size RenderedVideoSize => streamRuntimeControl.RenderedVideoSize;
        public Rect DestinationRectangle => streamRuntimeControl.DestinationRectangle;
        public Rect SourceRectangle => streamRuntimeControl.SourceRectangle;
        public FilterGraphState GraphState => streamRuntimeControl.GraphState;
        public TimeSpan Position
        {
            get => streamRuntimeControl.Position;
            set => streamRuntimeControl.Position = value;
        }
        public DateTime? CurrentUtcPositionFromRenderer => streamRuntimeControl.CurrentUtcPositionFromRenderer;
        public DateTime UtcPosition
        {
            get
            {
                // UTC positioning is allowed only when the configuration supplied an initial UTC
                // position. The same check guards the setter.
                Parameter.Requires(Configuration.InitialUtcPosition.HasValue);

                return streamRuntimeControl.UtcPosition;
            }

            set
            {
                Parameter.Requires(Configuration.InitialUtcPosition.HasValue);

                streamRuntimeControl.UtcPosition = value;
            }
        }
        public double PlaybackRate
        {
            get => streamRuntimeControl.PlaybackRate;
            set => streamRuntimeControl.PlaybackRate = value;
        }
        public FillMode FillMode
        {
            get => streamRuntimeControl.FillMode;
            set => streamRuntimeControl.FillMode = value;
        }
        public RenderSurfaceId SurfaceId { get; }
        public Size SurfaceSize => streamRuntimeControl.RenderSurfaceSize;
        public int Volume
        {
            get => streamRuntimeControl.Volume;
            set => streamRuntimeControl.Volume = value;
        }
        public double ZoomLevel => streamRuntimeControl.ZoomLevel;

        /// <summary>
        /// This is read from the configuration rather than the runtime control, so it gives the
        /// source the stream was opened with.
        /// </summary>
        public string Source => Configuration.SourceFilterConfiguration.Source;

        public PtzState PtzState
        {
            // Reads and writes go to the handler chosen in the constructor.
            get => ptzStateHandler.PtzState;
            set => ptzStateHandler.PtzState = value;
        }

        public bool IsBuffering => streamRuntimeControl.IsBuffering;

        public void Close(){
            streamRuntimeControl.Close();
        }

        public void ForcePause(){
            streamRuntimeControl.ForcePause();
        }

        public Point GetImageCoordinates(Point windowCoordinates){
            return streamRuntimeControl.GetImageCoordinates(windowCoordinates);
        }

        public BitmapSource GetSnapshot(){
            return streamRuntimeControl.GetSnapshot();
        }

        /// <summary>
        /// By default the position is not synchronized when pausing.
        /// </summary>
        public void Pause(bool synchronizePosition = false){
            streamRuntimeControl.Pause(synchronizePosition);
        }

        public void Play(){
            streamRuntimeControl.Play();
        }

        public void RepaintVideo(){
            streamRuntimeControl.RepaintVideo();
        }

        public void SetCenterPoint(Point p){
            streamRuntimeControl.SetCenterPoint(p);
        }

        public void Step(uint frames){
            streamRuntimeControl.Step(frames);
        }

        public void Stop(){
            streamRuntimeControl.Stop();
        }

        public void Zoom(Point mousePosition, double zoomLevel){
            // Zoom and CenterZoom make the same runtime call. This one passes the given position
            // with true.
            streamRuntimeControl.Zoom(mousePosition, zoomLevel, true);
        }

        public void CenterZoom(double zoomLevel){
            // new Point() is (0,0), and it is passed with false, unlike Zoom.
            streamRuntimeControl.Zoom(new Point(), zoomLevel, false);
        }

        private void OnGraphStateChanged(FilterGraphState filterGraphState){
            // Each handler uses ?. so a notification with no subscribers is dropped. Subscribers
            // run synchronously on whatever thread the propagator calls in on.
            StateChanged?.Invoke(this, new GraphStateChangedEventArgs(SurfaceId, filterGraphState));
        }

        private void OnMediaEnded(){
            MediaEnded?.Invoke(this, new MediaEndedEventArgs(SurfaceId));
        }

        private void OnSourceFilterReconnectionFailed(){
            // The two failure events carry no data, so subscribers tell streams apart only through
            // the sender.
            SourceFilterReconnectionFailed?.Invoke(this, EventArgs.Empty);
        }

        private void OnDeviceReinitializationFailed(){
            DeviceReinitializationFailed?.Invoke(this, EventArgs.Empty);
        }

        private void OnFrameStepCompleted(bool isCanceled){
            FrameStepCompleted?.Invoke(this, new FrameStepCompletedEventArgs(SurfaceId, isCanceled));
        }

        private void OnBufferingChanged(bool isBuffering){
            // Unlike the state, media-ended and frame-step arguments, the buffering and
            // graph-error arguments do not include SurfaceId.
            BufferingChanged?.Invoke(this, new BufferingChangedEventArgs(isBuffering));
        }

        private void OnGraphError(GraphEventCode eventCode, int errorCode){
            GraphError?.Invoke(this, new GraphErrorEventArgs(eventCode, errorCode));
        }

        private void OnQualityChanged(){
            QualityChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
