/*
 * Shared RTSP session constant: inactivity timeout of sixty seconds.
 */
namespace MediaServer.MediaStreaming.RtspOverHttp
{
    internal static class RtspSessionSettings
    {
        public const int InactivityTimeoutInSecs = 60;
    }
}
