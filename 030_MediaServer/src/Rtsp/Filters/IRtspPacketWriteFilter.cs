/*
 * Sink accepting one RTSP packet per Write call.
 */
namespace MediaServer.Rtsp.Filters
{
    public interface IRtspPacketWriteFilter
    {
        void Write(RtspPacket packet);
    }
}
