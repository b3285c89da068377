/*
 * Startable, stoppable sink that accepts interleaved RTSP data, one packet per call.
 */
namespace MediaServer.MediaStreaming.RtspOverHttp
{
    using MediaServer.Rtsp;

    public interface IRtspFrameWriteFilter
    {
        void Write(RtspInterleavedData rtspPacket);
        void Start();
        void Stop();
    }
}
