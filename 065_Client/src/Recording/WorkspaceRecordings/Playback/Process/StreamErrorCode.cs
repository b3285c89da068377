namespace Client.Recording.WorkspaceRecordings.Playback.Process
{
    /// <summary>
    /// Reason a playback stream failed to open or stopped; None is the only value that is not an
    /// error.
    /// </summary>
    public enum StreamErrorCode
    {
        /// <summary>
        /// Not an error.
        /// </summary>
        None,

        /// <summary>
        /// Client was not authorized to playback recording.
        /// </summary>
        AuthorizationFailed,

        /// <summary>
        /// Recording was not found.
        /// </summary>
        RecordingNotFound,

        /// <summary>
        /// Camera could not be found.
        /// </summary>
        CameraNotFound,

        /// <summary>
        /// Server communication failed.
        /// </summary>
        CommunicationError,

        /// <summary>
        /// Request timed out.
        /// </summary>
        Timeout,

        /// <summary>
        /// Unknown error occured.
        /// </summary>
        UnknownError,

        /// <summary>
        /// The recording data file for the requested playback is missing.
        /// </summary>
        MissingFile,

        /// <summary>
        /// Server in maintenance mode.
        /// </summary>
        Maintenance,

        /// <summary>
        /// Client out of memory.
        /// </summary>
        OutOfMemory,

        /// <summary>
        /// Could not write data to a buffer on the client.
        /// </summary>
        BufferWriteError,

        /// <summary>
        /// Video channel not licensed.
        /// </summary>
        VideoChannelNotLicensed,
    }
}
