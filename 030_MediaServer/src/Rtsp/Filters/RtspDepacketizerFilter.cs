/*
 * Serializes each RTSP packet with GetBytes and passes the bytes to the wrapped byte writer.
 */
namespace MediaServer.Rtsp.Filters
{
    public class RtspDepacketizerFilter : IRtspPacketWriteFilter
    {
        IByteWriteFilter output;
        public RtspDepacketizerFilter(IByteWriteFilter output)
        {
            this.output = output;
        }

        public void Write(RtspPacket packet)
        {
            output.Write(packet.GetBytes());
        }
    }
}
