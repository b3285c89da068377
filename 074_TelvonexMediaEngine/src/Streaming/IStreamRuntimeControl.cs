namespace Telvonex.MediaEngine.Streaming
{
    using System;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using Telvonex.MediaEngine.Dewarp;
    using Telvonex.MediaEngine.Redaction;
    using Telvonex.MediaEngine.Streaming.Data;
    using global::MediaEngine_Intermediate_DirectShow;

    /// <summary>
    /// Provides runtime control of a given media stream.
    /// </summary>
    public interface IStreamRuntimeControl : IPtzStateHandler, IDisposable
    {
        /// <summary>
        /// Gets the dewarping runtime control instance of the given stream.
        /// </summary>
        IDewarpController DewarpRuntimeControl { get; }

        /// <summary>
        /// Gets the redaction run time control instance of the given stream.
        /// </summary>
        IRedactionController RedactionRuntimeControl { get; }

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

        Size DecodedVideoSize { get; }

        Size RenderedVideoSize { get; }

        Rect DestinationRectangle { get; }

        /// <summary>
        /// Gets the source rectangle.
        /// </summary>
        Rect SourceRectangle { get; }

        /// <summary>
        /// Receives the raw DirectShow graph events for this stream.
        /// </summary>
        GraphEventDelegate GraphEventCallback { get; set; }

        FilterGraphState GraphState { get; }

        StreamMetrics Metrics { get; }

        TimeSpan Position { get; set; }

        DateTime UtcPosition { get; set; }

        DateTime? CurrentUtcPositionFromRenderer { get; }

        double PlaybackRate { get; set; }

        FillMode FillMode { get; set; }

        int Volume { get; set; }

        double ZoomLevel { get; }

        /// <summary>
        /// Size of the surface the stream renders into.
        /// </summary>
        Size RenderSurfaceSize { get; }

        bool IsBuffering { get; }

        void Close();

        void ForcePause();

        Point GetImageCoordinates(Point windowCoordinates);

        BitmapSource GetSnapshot();

        void Pause(bool synchronizePosition);

        void Play();

        void RepaintVideo();

        void SetCenterPoint(Point point);

        void Step(uint frames);

        void Stop();

        /// <summary>
        /// Refreshes the render geometry after the surface has moved or changed size.
        /// </summary>
        void UpdateRenderSurfaceGeometry();

        /// <summary>
        /// When zoomTowardsMouseCursor is false, the mouse position is expected to be ignored.
        /// </summary>
        void Zoom(Point mousePosition, double zoomLevel, bool zoomTowardsMouseCursor);
    }
}
