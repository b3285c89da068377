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
        Intermediate = 255,

        // The client's stream views' names for the states above (not states of their own).
        None = Closed,
        Unknown = Closed,
        Disposed = Closed,
        Started = Running,
        Connecting = Opening,
        Transition = Intermediate,
        Stop = Stopped,
        // A graph deallocated by the engine reads Closed.
        Destroyed = Closed,
        // A built graph holding its frame (DirectShow's cued Paused state).
        Loaded = Paused,
        // A graph flushed back to Stopped, ready to play again.
        Cleared = Stopped,

        // States the client's stream views handle that this engine does not report.
        Motion = 250,
        Failure = 251,
        Disconnected = 252,
        AdvancedRate = 249
    }
}
