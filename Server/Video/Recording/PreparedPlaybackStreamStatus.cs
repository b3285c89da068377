namespace Server.Video.Recording
{
    /// <summary>The outcome of preparing a playback stream, as the playback contract reports it.</summary>
    public enum PreparedPlaybackStreamStatus
    {
        Ok = 0,
        UnknownError,
        AuthorizationFailed,
        RecordingNotFound,
        CameraNotFound,
        CameraDisabled,
        NoDefaultConfigurationFound,
        NoTransportSpecified,
        TransportNotSupported,
        TransportOnlySupportedForMjpeg
    }
}
