/*
 * Base for RTSP messages and interleaved data; GetBytes returns the bytes to send.
 */
namespace MediaServer.Rtsp
{
    public abstract class RtspPacket
    {
        public abstract byte[] GetBytes();
    }
}
