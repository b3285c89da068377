/*
 * Outcome of preparing a stream: Ok is zero, and the other values name failure reasons.
 */
namespace MediaServer.Services
{
    public enum PreparedStreamStatus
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
