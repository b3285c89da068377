/*
 * Wraps one opened native video element for the host. Playback commands and most properties pass
 * straight through to the element. The element's events are raised again as this library's event
 * types, with the controller as sender and the surface ID attached where the argument type has
 * one. The constructor subscribes to eight element events and Close detaches the same eight, so a
 * controller that is never closed keeps receiving them. Metrics reads from the same element
 * through a StreamMetricObtainer.
 */
using TelvonexVideoElement = LantaRia.TelvonexVideoElement;

using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Telvonex.MediaEngine
{
    public class StreamController : IStreamController
    {
        /// <summary>
        /// Constructs a wrapper around TelvonexVideoElement and Configuration
        /// - Acts as the IStreamController interface exposed to the host
        /// - Provides run-time info as well as access to stream features
        /// </summary>
        /// <param name="videoElement"></param>
        /// <param name="id"></param>
        /// <param name="configuration"></param>
        public StreamController(TelvonexVideoElement videoElement, RenderSurfaceID id, StreamConfiguration configuration)
        {
            surfaceID = id;
            this.videoElement = videoElement;

            this.Configuration = configuration;
            this.Metrics = new StreamMetricObtainer(videoElement);

            // The element is shared with RenderService, which has its own handlers on it. Each
            // handler below checks the sender, so only this element's events are forwarded.
            this.videoElement.BufferingChanged += OnBufferingChanged;
            this.videoElement.GraphError += OnGraphError;
            this.videoElement.QualityChanged += OnQualityChanged;
            this.videoElement.StreamClosed += OnStreamClosed;
            this.videoElement.StateChanged += OnGraphStateChanged;
            this.videoElement.MediaEnded += OnMediaEnded;
            this.videoElement.SourceFilterReconnectionFailed += OnSourceFilterReconnectionFailed;
            this.videoElement.StepCompleted += OnGraphStepCompleted;
        }


        #region Public events

        public event EventHandler<BufferingChangedEventArgs> BufferingChanged;
        public event EventHandler<GraphErrorArgs> GraphError;
        public event EventHandler<EventArgs> QualityChanged;
        public event EventHandler<EventArgs> StreamClosed;
        public event EventHandler<GraphStateChangedEventArgs> StateChanged;
        public event EventHandler<MediaEndedEventArgs> MediaEnded;
        public event EventHandler<EventArgs> SourceFilterReconnectionFailed;
        public event EventHandler<GraphStepCompletedEventArgs> StepCompleted;

        #endregion

        #region IStreamController Members

        /// <summary>
        /// Write-only; the point is handed to the element as is.
        /// </summary>
        public Point CenterPoint { set => videoElement.CenterPoint = value; }

        /// <summary>
        /// Set once in the constructor to the configuration the stream was opened with.
        /// </summary>
        public StreamConfiguration Configuration { get; private set; }

        /// <summary>
        /// Reads live values from the same element; nothing is cached.
        /// </summary>
        public IStreamMetricObtainer Metrics { get; private set; }

        public IntPtr DewarpingTransform => videoElement.DewarpingTransform;

        public bool HasAudio => videoElement.HasAudio;

        public bool HasVideo => videoElement.HasVideo;        

        public bool IsMuted { get => videoElement.IsMuted; set => videoElement.IsMuted = value; }

        /// <summary>
        /// Reads the element's own visibility, not RenderService's per-surface flag.
        /// </summary>
        public bool IsVisible => ((UIElement)videoElement).IsVisible;

        public Size NaturalVideoSize => (Size)videoElement.NativeVideoSize;

        public Rect DestinationRectangle => (Rect)videoElement.DestinationRectangle;

        public VideoPlayerState PlayerState => videoElement.State;

        public TimeSpan Position { get => videoElement.Position; set { videoElement.Position = value; } }

        public double SpeedRatio { get => videoElement.SpeedRatio; set => videoElement.SpeedRatio = value; }

        public FillMode FillMode { get => videoElement.FillModeProp; set => videoElement.FillModeProp = value; }

        public RenderSurfaceID SurfaceID => surfaceID;

        public Size SurfaceSize => videoElement.RenderSurfaceSize;

        public int Volume { get => videoElement.Volume; set => videoElement.Volume = value; }

        public double ZoomLevel => videoElement.ZoomLevel;

        public void Close() 
        {
            // The element is closed before the handlers are detached, so events it raises while
            // closing are still forwarded.
            videoElement.Close();

            videoElement.BufferingChanged -= OnBufferingChanged;
            videoElement.GraphError -= OnGraphError;
            videoElement.QualityChanged -= OnQualityChanged;
            videoElement.StreamClosed -= OnStreamClosed;
            videoElement.StateChanged -= OnGraphStateChanged;
            videoElement.MediaEnded -= OnMediaEnded;
            videoElement.SourceFilterReconnectionFailed -= OnSourceFilterReconnectionFailed;
            videoElement.StepCompleted -= OnGraphStepCompleted;
        }

        public void ForcePause() => videoElement.ForcePause();

        public Point GetImageCoords(Point windowCoords) => (Point)videoElement.GetImageCoords(windowCoords);

        public BitmapSource GetSnapshot(bool fromDecoder = true)
        {
            if (fromDecoder)
            {
                // Returns current image from the decoder
                return videoElement.GetCurrentImageDecoder();
            }
            else
            {
                // Returns current image in renderer pipeline
                return videoElement.GetCurrentImageRenderer();
            }
        }

        public void Pause() => videoElement.Pause();

        public void Play() => videoElement.Play();

        public void PosterFramePause() => videoElement.PosterFramePause();

        public void RepaintVideo() => videoElement.RepaintVideo();

        /// <summary>
        /// The frame count is passed on unchanged; the outcome arrives through StepCompleted and
        /// its IsCanceled flag.
        /// </summary>
        public void Step(uint frames) => videoElement.Step(frames);

        public void Stop() => videoElement.Stop();

        public void Zoom(Point mousePosition, double zoomLevel)
        {
            // Mouse coordinates are truncated to whole pixels, so (12.7, 3.2) becomes (12, 3).
            videoElement.Zoom((int)mousePosition.X, (int)mousePosition.Y, zoomLevel);
        }

        #endregion

        #region Private implementation

        private void OnGraphStateChanged(object sender, LantaRia.GraphStateChangedEventArgs args)
        {
            // The sender is compared by reference, so a null or different sender is ignored.
            if (videoElement == sender as TelvonexVideoElement)
            {
                // Sends the state with this controller's surface ID in place of the native
                // argument object.
                RaiseEvent(StateChanged, new GraphStateChangedEventArgs(surfaceID, args.State));
            }
        }

        private void OnMediaEnded(object sender, EventArgs args)
        {
            if (videoElement == sender as TelvonexVideoElement)
            {
                RaiseEvent(MediaEnded, new MediaEndedEventArgs(surfaceID));
            }
        }

        private void OnSourceFilterReconnectionFailed(object sender, EventArgs args)
        {
            if (videoElement == sender as TelvonexVideoElement)
            {
                // Sends EventArgs.Empty; the native arguments are dropped.
                RaiseEvent(SourceFilterReconnectionFailed, EventArgs.Empty);
            }
        }

        private void OnGraphStepCompleted(object sender, LantaRia.GraphStepCompletedEventArgs args)
        {
            if (videoElement == sender as TelvonexVideoElement)
            {
                RaiseEvent(StepCompleted, new GraphStepCompletedEventArgs(surfaceID, args.IsCanceled));
            }
        }

        private void OnBufferingChanged(object sender, LantaRia.BufferingChangedEventArgs args)
        {
            if (videoElement == sender as TelvonexVideoElement)
            {
                // Buffering arguments carry no surface ID, unlike the state, step and media-end
                // arguments.
                RaiseEvent(BufferingChanged, new BufferingChangedEventArgs(args.IsBuffering));
            }
        }

        private void OnGraphError(object sender, LantaRia.GraphErrorArgs args)
        {
            if (videoElement == sender as TelvonexVideoElement)
            {
                // The native event code becomes a GraphEventCode through a numeric cast; the error
                // code is copied unchanged.
                RaiseEvent(GraphError, new GraphErrorArgs((GraphEventCode)args.EventCode, args.ErrorCode));
            }
        }

        private void OnQualityChanged(object sender, EventArgs args)
        {
            if (videoElement == sender as TelvonexVideoElement)
            {
                // Quality and close events pass the element's own argument object through
                // unchanged.
                RaiseEvent(QualityChanged, args);
            }
        }

        private void OnStreamClosed(object sender, EventArgs args)
        {
            if (videoElement == sender as TelvonexVideoElement)
            {
                RaiseEvent(StreamClosed, args);
            }
        }

        /// <summary>
        /// Because the delegate is passed in as a parameter, it is read once, so an unsubscribe
        /// between the check and the call cannot make it null. Subscribers see the controller as
        /// the sender, not the element.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T args)
            where T : EventArgs
        {
            if (null != handler)
            {
                handler.Invoke(this, args);
            }
        }

        private readonly RenderSurfaceID surfaceID;
        /// <summary>
        /// Shared with RenderService's surface entry; Close closes it but does not dispose it.
        /// </summary>
        private readonly TelvonexVideoElement videoElement = null;

        #endregion        
    }
}
