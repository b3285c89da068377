namespace Telvonex.MediaEngine.Streaming
{
    using System;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using Telvonex.MediaEngine.Dewarp;
    using Telvonex.MediaEngine.Redaction;
    using Telvonex.MediaEngine.Services.Rendering;
    using Telvonex.MediaEngine.Streaming.Data;
    using Telvonex.MediaEngine.Streaming.Events;

    /// <summary>
    /// Playback and view control for one open stream, with graph events surfaced as .NET events.
    /// </summary>
    public interface IStreamController
    {
        event EventHandler<BufferingChangedEventArgs> BufferingChanged;
        event EventHandler<FrameStepCompletedEventArgs> FrameStepCompleted;
        event EventHandler<GraphErrorEventArgs> GraphError;
        event EventHandler<MediaEndedEventArgs> MediaEnded;
        event EventHandler<EventArgs> QualityChanged;
        event EventHandler<EventArgs> SourceFilterReconnectionFailed;
        event EventHandler<EventArgs> DeviceReinitializationFailed;
        event EventHandler<GraphStateChangedEventArgs> StateChanged;

        StreamConfiguration Configuration { get; }

        /// <summary>
        /// Dewarping control for this stream.
        /// </summary>
        IDewarpController DewarpController { get; }

        IRedactionController RedactionController { get; }

        FillMode FillMode { get; set; }

        /// <summary>
        /// Gets a value indicating whether the controlled stream contains an audio stream.
        /// </summary>
        /// <returns>True; if the controlled stream contains an audio stream, otherwise false</returns>
        bool HasAudio { get; }

        /// <summary>
        /// Gets a value indicating whether the controlled stream contains a video stream.
        /// </summary>
        /// <returns>True; if the controlled stream contains a video stream, otherwise false</returns>
        bool HasVideo { get; }

        bool IsMuted { get; set; }

        StreamMetrics Metrics { get; }

        Size DecodedVideoSize { get; }

        Size RenderedVideoSize { get; }

        /// <summary>
        /// Area of the surface the video is drawn into, in window coordinates.
        /// </summary>
        Rect DestinationRectangle { get; }

        /// <summary>
        /// Gets the source rectangle.
        /// </summary>
        Rect SourceRectangle { get; }

        FilterGraphState GraphState { get; }

        TimeSpan Position { get; set; }

        DateTime? CurrentUtcPositionFromRenderer { get; }

        DateTime UtcPosition { get; set; }

        double PlaybackRate { get; set; }

        RenderSurfaceId SurfaceId { get; }

        Size SurfaceSize { get; }

        int Volume { get; set; }

        /// <summary>
        /// Digital zoom of the ordinary, non-dewarped view.
        /// </summary>
        double ZoomLevel { get; }

        string Source { get; }

        PtzState PtzState { get; set; }

        bool IsBuffering { get; }

        void Close();

        void ForcePause();

        /// <summary>
        /// Converts window coordinates into coordinates on the video image.
        /// </summary>
        Point GetImageCoordinates(Point windowCoordinates);

        BitmapSource GetSnapshot();

        void Pause(bool synchronizePosition = false);

        /// <summary>
        /// Plays this instance.
        /// </summary>
        /// <remarks>
        /// If the playback is not synchronzied, it will start from the position
        /// it were paused at. Seeking is therefore necessary to set the position
        /// to be synchronized.
        /// </remarks>
        void Play();

        void RepaintVideo();

        void SetCenterPoint(Point point);

        void Step(uint frames);

        void Stop();

        /// <summary>
        /// Zooms to the given level around the mouse position.
        /// </summary>
        void Zoom(Point mousePosition, double zoomLevel);

        /// <summary>
        /// Zooms to the given level around the centre of the view.
        /// </summary>
        void CenterZoom(double zoomLevel);
    }
}
