namespace Client.Recording.StreamBuffer
{
    /// <summary>
    /// None is zero, so a default value means the stream had no error.
    /// </summary>
    public enum StreamErrorCode
    {
        None = 0,
        AuthorizationFailed,
        RecordingNotFound,
        CameraNotFound,
        CommunicationError,
        /// <summary>
        /// The server timed the HTTP request out since there was no response for to long.
        /// </summary>
        Timeout,
        /// <summary>
        /// There is an unknown error.
        /// </summary>
        UnknownError,
        MissingFile,
        Maintenance,
        OutOfMemory,
        BufferWriteError,
        VideoChannelNotLicensed
    }
}
