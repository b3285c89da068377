/*
 * Turns one H.264 NAL unit into RTP payloads. BuildPayload first strips an Annex B start code. A
 * unit that then fits in Mtu is returned as one buffer. A larger unit is split into FU-A fragments
 * (RFC 6184), and each fragment gets a two-byte indicator and header built from the original NAL
 * header byte. Calls are independent of each other; the only state they share is the clamped Mtu.
 */
namespace MediaServer.RtpH264
{
    using System;
    using System.Collections.Generic;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    class RtpH264PayloadBuilder
    {
        private const int UnfragmentedHeaderSize = 1;
        private const int FragmentedHeaderSize = 2;
        private const byte NalUnitTypeFuA = 28;
        /// <summary>
        /// MinMtu and MaxMtu bound the Mtu setter. For example, setting 1500 stores 4096 and
        /// setting 70000 stores 65000.
        /// </summary>
        private const int MinMtu = 4096;
        private const int MaxMtu = 65000;

        private int mtu = MaxMtu;

        public int Mtu
        {
            get { return mtu; }
            set { mtu = Math.Min(MaxMtu, Math.Max(MinMtu, value)); }
        }

        /// <summary>
        /// Returns the buffers in send order. A single buffer means no fragmentation took place.
        /// </summary>
        public List<byte[]> BuildPayload(byte[] h264Frame)
        {
            var buffers = new List<byte[]>();
            h264Frame = RemoveAcsStartHeader(h264Frame);
            // The size is compared after the start code is removed, so a 65003-byte input with a
            // 3-byte code still goes out whole at the default Mtu.
            if (h264Frame.Length <= mtu)
            {
                buffers.Add(h264Frame);
                return buffers;
            }

            var firstIteration = true;
            // The original one-byte NAL header is not copied into any fragment; its fields are
            // carried in each FU header instead. That is why the copy below starts at index 1.
            var sizeLeft = h264Frame.Length - UnfragmentedHeaderSize;

            while (sizeLeft > 0)
            {
                // Each fragment takes Mtu minus 2 bytes until the rest fits. For example, with Mtu
                // 4096 and a 10000-byte unit, sizeLeft is 9999, the fragments carry 4094, 4094 and
                // 1811 bytes, and the buffers are 4096, 4096 and 1813 bytes long.
                var currentSize = sizeLeft + FragmentedHeaderSize < mtu ? sizeLeft : mtu - FragmentedHeaderSize;
                // The end flag is set only when this fragment takes everything that remains.
                var lastIteration = sizeLeft - currentSize == 0;
                var fragmentedH264Frame = new byte[FragmentedHeaderSize + currentSize];
                
                byte header = h264Frame[0];

                // These bits of the original header become the low bits of the FU header, which
                // identify the fragmented NAL type.
                byte unparsedHeader = BitManipulator.GetBits(header, 3, 5);

                // FU indicator: bits taken from the original header, shifted left by 5 and
                // combined with type 28.
                byte fuHeader = (byte)((BitManipulator.GetBits(header, 1, 2) << 5) | NalUnitTypeFuA);
                fragmentedH264Frame[0] = fuHeader;
                
                // The start bit (bit 7) is set only on the first fragment, and the end bit (bit 6)
                // only on the last.
                byte unParsedFuHeader = (byte) (
                    ( (firstIteration ? 1 : 0) << 7 ) |
                    ( (lastIteration  ? 1 : 0) << 6 ) | 
                    ( unparsedHeader ) 
                    );
                
                fragmentedH264Frame[1] = unParsedFuHeader;                
                // The source index is the unit length minus sizeLeft, so the first fragment starts
                // at byte 1 and each later one continues where the previous fragment stopped.
                Buffer.BlockCopy(h264Frame, h264Frame.Length - sizeLeft, fragmentedH264Frame, FragmentedHeaderSize, currentSize);
                firstIteration = false;
                sizeLeft -= currentSize;
                buffers.Add(fragmentedH264Frame);
            }
            return buffers;
        }

        /// <summary>
        /// Drops a 3-byte 00 00 01 or a 4-byte 00 00 00 01 start code.
        /// </summary>
        private static byte[] RemoveAcsStartHeader(byte[] h264Frame)
        {
            // zeroByte is 1 when a four-byte code is present, which shifts the three-byte check
            // one position. For example, 00 00 00 01 65 is copied from index 4, and 00 00 01 65
            // from index 3.
            var zeroByte = h264Frame.Length > 3 && h264Frame[0] == 0 && h264Frame[1] == 0 && h264Frame[2] == 0 && h264Frame[3] == 1 ? 1 : 0;
            if (!(h264Frame.Length > zeroByte + 2 && h264Frame[zeroByte] == 0 && h264Frame[zeroByte + 1] == 0 && h264Frame[zeroByte + 2] == 1))
            {
                // Input with no start code is returned as the same array, not a copy.
                return h264Frame;
            }
            var header = new byte[h264Frame.Length - zeroByte - 3];
            Buffer.BlockCopy(h264Frame, zeroByte + 3, header, 0, h264Frame.Length - zeroByte - 3);
            return header;
        }

    }
}
