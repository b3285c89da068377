/*
 * Holds the eight-byte RTP/JPEG main header (RFC 2435) in a byte array. Each property reads or
 * writes fixed positions in that array, and GetData exposes the array itself, so the bytes reflect
 * whatever was set last.
 */
namespace MediaServer.RtpJpeg
{
    class RtpJpegHeader
    {
        public static int Size = 8;

        private readonly byte[] data;

        public RtpJpegHeader()
        {
            data = new byte[Size];
            // Q values of 128 and above tell the receiver that quantization tables are sent
            // in-band.
            Q = 0x80;
        }

        public byte TypeSpec
        {
            get { return data[0]; } set { data[0] = value; }
        }

        /// <summary>
        /// 24-bit big-endian fragment offset in bytes 1 to 3. Bits above 24 are dropped; for
        /// example, 70000 is stored as 01 11 70.
        /// </summary>
        public int Offset
        {
            get { return (data[1] << 16) + (data[2] << 8) + data[3]; }
            set  
            {
                data[1] = (byte)((value >> 16) & 0xff);
                data[2] = (byte)((value >> 8) & 0xff);
                data[3] = (byte)(value & 0xff);
            }
        }

        public byte Type
        {
            get { return data[4]; }
            set { data[4] = value; }
        }

        public byte Q
        {
            get { return data[5]; }
            set { data[5] = value; }
        }

        /// <summary>
        /// Width and Height are stored in units of 8 pixels.
        /// </summary>
        public byte Width
        {
            get { return data[6]; }
            set { data[6] = value; }
        }

        public byte Height
        {
            get { return data[7]; }
            set { data[7] = value; }
        }

        /// <summary>
        /// Returns the live internal array, so later property changes show up in any array already
        /// obtained.
        /// </summary>
        public byte[] GetData()
        {
            return data;
        }
    }
}
