namespace MediaServer.Rtsp
{
    /// <summary>
    /// Binary data interleaved in an RTSP connection: '$', the channel, a 16-bit length and the
    /// RTP/RTCP packet (RFC 2326 10.12). The bytes are kept as framed.
    /// </summary>
    public class RtspInterleavedData : RtspPacket
    {
        private byte[] bytes;

        public RtspInterleavedData(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte Channel
        {
            get { return this.bytes != null && this.bytes.Length > 1 ? this.bytes[1] : (byte)0; }
        }

        public override byte[] GetBytes()
        {
            return this.bytes;
        }

        protected void SetBytes(byte[] value)
        {
            this.bytes = value;
        }
    }
}
