namespace Telvonex.MediaEngine.Streaming
{
    using Telvonex.MediaEngine.Streaming.Data;

    /// <summary>
    /// Provides access to the pan, tilt and zoom state.
    /// </summary>
    public interface IPtzStateHandler
    {
        /// <summary>
        /// Gets or sets the pan, tilt and zoom state.
        /// </summary>
        PtzState PtzState { get; set; }
    }
}
