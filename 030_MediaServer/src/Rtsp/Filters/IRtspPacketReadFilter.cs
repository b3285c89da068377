/*
 * Source yielding one RTSP packet per Read call.
 */
namespace MediaServer.Rtsp.Filters
{
    public interface IRtspPacketReadFilter
    {
        RtspPacket Read();
    }
}
