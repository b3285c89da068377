namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// Error category.
    /// </summary>
    public enum MediaStreamErrorCategory
    {
        /// <summary>
        /// Default category.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Errors that occured in external source filters.
        /// </summary>
        SourceFilter = 1,

        /// <summary>
        /// Errors that occured related in external/internal avc-decoder or renderer.
        /// </summary>
        Renderer = 2,

        /// <summary>
        /// Errors that occured when working with temporary overlay surface.
        /// </summary>
        DirectX = 3,

        /// <summary>
        /// Errors that occurred in DirectShow operations.
        /// </summary>
        DirectShow = 4,

        /// <summary>
        /// Errors that occurred in MediaEngine operations.
        /// </summary>
        MediaEngine = 5,

        /// <summary>
        /// Errors from the video transform, which carries out dewarping.
        /// </summary>
        VideoTransform = 6
    }
}
