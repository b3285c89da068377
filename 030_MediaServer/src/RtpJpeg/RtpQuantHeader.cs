/*
 * Holds the four-byte RTP/JPEG quantization table header in a byte array: an MBZ byte, a precision
 * bitmask and a big-endian 16-bit length of the tables that follow. GetData returns the live
 * array.
 */
namespace MediaServer.RtpJpeg
{
    class RtpQuantHeader
    {
        public static int Size = 4;

        private readonly byte[] data;

        public RtpQuantHeader()
        {
            data = new byte[Size];
        }

        public byte Mbz
        {
            get { return data[0]; }
            set { data[0] = value; }
        }
            
        public byte Precision
        {
            get { return data[1]; }
            set { data[1] = value; }
        }
            
        /// <summary>
        /// Only the low 16 bits are stored; for example, 256 is written as 01 00.
        /// </summary>
        public int Length
        {
            get { return (data[2] * 256) + data[3]; }
            set
            {
                data[2] = (byte)((value >> 8) & 0xff);
                data[3] = (byte)(value & 0xff);
            }
        }
            
        public byte[] GetData()
        {
            return data;
        }
    }
}
