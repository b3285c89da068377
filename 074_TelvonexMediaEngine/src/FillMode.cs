namespace Telvonex.MediaEngine
{
    /// <summary>
    /// List of possible display modes for the video image. 
    /// </summary>
    public enum FillMode
    {
        /// <summary>
        /// Original image, centered in the display window.
        /// </summary>
        None,
        /// <summary>
        /// The largest rectangle that fits in the display window and preserves aspect ratio, still showing the complete picture.
        /// </summary>
        Uniform,
        /// <summary>
        /// The smallest rectangle that fits within the display window and preserves aspect ratio, 
        /// cropping away parts of the image that did not fit. 
        /// </summary>
        UniformToFill
    }
}
