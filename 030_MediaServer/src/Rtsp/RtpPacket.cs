namespace MediaServer.Rtsp
{
    /// <summary>
    /// The fields of one RTP packet (RFC 3550) and its payload. The RTP timestamp written is
    /// Timestamp * MultiplyTimestampBy.
    /// </summary>
    public class RtpPacket
    {
        private readonly byte[] data;

        public RtpPacket(byte[] data)
        {
            this.data = data;
            this.Version = 2;
            this.MultiplyTimestampBy = 1;
        }

        public int Version { get; set; }

        public bool Padding { get; set; }

        public bool Extension { get; set; }

        public bool Marker { get; set; }

        public ushort SequenceNumber { get; set; }

        public uint Timestamp { get; set; }

        public double MultiplyTimestampBy { get; set; }

        public byte[] GetData()
        {
            return this.data;
        }
    }
}
