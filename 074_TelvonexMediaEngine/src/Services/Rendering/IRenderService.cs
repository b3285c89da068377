namespace Telvonex.MediaEngine.Services.Rendering
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.MediaEngine.Streaming;

    /// <summary>
    /// This interface provides a highlevel api DirectShow rendering.
    /// </summary>
    public interface IRenderService : IDisposable
    {
        /// <summary>
        /// Creates a new surface to render video into.
        /// </summary>
        /// <param name="position">Position on screen</param>
        /// <param name="size">Size on screen</param>
        /// <returns>The unique id of the surface.</returns>
        RenderSurfaceId CreateRenderSurface(Point position, Size size);

        /// <summary>
        /// Changes the screen-geometry for an existing video surface.
        /// </summary>
        /// <param name="id">Id of the surface</param>
        /// <param name="newPosition">New position</param>
        /// <param name="newSize">New size</param>
        /// <exception cref="ArgumentNullException">If the surface could not be found</exception>
        void SetRenderSurfaceGeometry(RenderSurfaceId id, Point newPosition, Size newSize);

        /// <summary>
        /// Removes a video surface.
        /// If there is an active stream connected to the surface it is closed.
        /// </summary>
        /// <param name="id">The id of the surface to remove</param>
        void RemoveRenderSurface(RenderSurfaceId id);

        /// <summary>
        /// Opens a new video stream on the specified surface.
        /// </summary>
        /// <param name="id">Surface id to open stream on.</param>
        /// <param name="configuration">Configuration for the stream to open</param>
        /// <param name="ct">Cancellation token</param>
        /// <exception cref="InvalidOperationException">If a stream is already connected to surface.</exception>
        /// <exception cref="ArgumentNullException">If the surface could not be found</exception>
        /// <exception cref="MediaStreamException">When the stream could not be opened or connected to the surface.</exception>
        Task<IStreamController> OpenStreamAsync(RenderSurfaceId id, StreamConfiguration configuration, CancellationToken ct);

        /// <summary>
        /// Determines whether the given surface is visible or not.
        /// </summary>
        /// <param name="id">The surface id.</param>
        /// <returns>True if the surface has been made visible</returns>
        bool IsSurfaceVisible(RenderSurfaceId id);

        /// <summary>
        /// Sets the visibility of the surface.
        /// </summary>
        /// <param name="id">The surface id.</param>
        /// <param name="value">True if the surface will be visible.</param>
        /// <exception cref="ArgumentNullException">When the surface id is not found.</exception>
        void SetSurfaceVisibility(RenderSurfaceId id, bool value);
    }
}
