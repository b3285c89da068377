/*
 * Startable, stoppable source of RTSP packets, read one at a time.
 */
namespace MediaServer.MediaStreaming.RtspOverHttp
{
    using MediaServer.Rtsp;

    public interface IRtspFrameReadFilter
    {
        RtspPacket Read();
        void Start();
        void Stop();
    }
}
