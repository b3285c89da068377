namespace Client.Views
{
    /// <summary>
    /// Play state for current view frame.
    /// </summary>
    public enum ViewFramePlayState
    {
        /// <summary>
        /// Playing, Paused and Stopped are the only play states.
        /// </summary>
        Playing,
        Paused,
        Stopped
    }
}
