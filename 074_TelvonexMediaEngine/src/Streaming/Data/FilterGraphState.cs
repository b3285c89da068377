namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// The values 0 to 2 follow DirectShow filter states; the high values are this engine's own
    /// states, kept out of that range.
    /// </summary>
    public enum FilterGraphState
    {
        /// <summary>
        /// DirectShow Stopped.
        /// </summary>
        Stopped = 0,

        /// <summary>
        /// DirectShow Paused.
        /// </summary>
        Paused = 1,

        /// <summary>
        /// DirectShow Running.
        /// </summary>
        Running = 2,

        /// <summary>
        /// The client's name for <see cref="Running"/>.
        /// </summary>
        Playing = Running,

        /// <summary>
        /// Graph is at this point shutting down and ready to start accepting commands to handle a new stream of media.
        /// </summary>
        Closed = 254,
        Unavailable = 253,

        /// <summary>
        /// Graph is resolving media in preparation for playing media.
        /// </summary>
        Opening = 253,

        /// <summary>
        /// We are using intermediate states to avoid running long operations on the UI-thread
        /// and we are currently in an intermediate state which hasn't been resolved.
        /// </summary>
        Intermediate = 255
    }
}
