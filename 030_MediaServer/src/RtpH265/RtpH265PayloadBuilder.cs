/*
 * Turns one H.265 NAL unit into RTP payloads. BuildPayload strips an Annex B start code and
 * returns the unit whole when it fits in Mtu. Otherwise it splits the unit into fragmentation
 * units of type 49, each with a three-byte header: two bytes of payload header and one FU header.
 * Only the clamped Mtu persists between calls.
 */
namespace MediaServer.RtpH265
{
    using System;
    using System.Collections.Generic;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    class RtpH265PayloadBuilder
    {
        /// <summary>
        /// The H.265 NAL header is two bytes. It is not copied into fragments; its type and layer
        /// fields are carried in the three-byte fragment header instead.
        /// </summary>
        private const int UnfragmentedHeaderByteSize = 2;
        private const int FragmentedHeaderByteSize = 3;
        private const byte NalUnitTypeFuA = 49;
        private const int MinMtu = 4096;
        private const int MaxMtu = 65000;

        private int mtu = MaxMtu;

        public int Mtu
        {
            get { return mtu; }
            set { mtu = Math.Min(MaxMtu, Math.Max(MinMtu, value)); }
        }

        public List<byte[]> BuildPayload(byte[] h265Frame)
        {
            var buffer = new List<byte[]>();
            h265Frame = RemoveStartCodePrefix(h265Frame);
            if (h265Frame.Length <= mtu)
            {
                buffer.Add(h265Frame);
                return buffer;
            }

            var firstIteration = true;
            // The copy offset starts at index 2, past the original two-byte NAL header.
            var sizeLeft = h265Frame.Length - UnfragmentedHeaderByteSize;
            while (sizeLeft > 0)
            {
                // Each fragment takes Mtu minus 3 bytes until the rest fits. For example, with Mtu
                // 4096 and a 10000-byte unit, sizeLeft is 9998, the fragments carry 4093, 4093 and
                // 1812 bytes, and the buffers are 4096, 4096 and 1815 bytes long.
                var currentSize = sizeLeft + FragmentedHeaderByteSize < mtu ? sizeLeft : mtu - FragmentedHeaderByteSize;
                var lastIteration = sizeLeft - currentSize == 0;
                var fragmentedH265Frame = new byte[FragmentedHeaderByteSize + currentSize];
                var headerByte = h265Frame[0];
                // These six bits of the first header byte become the low bits of the FU header,
                // which identify the original NAL type.
                var type = (byte)BitManipulator.GetBits(headerByte, 1, 6);
                // Bits taken from the second header byte are copied unchanged into the second byte
                // of every fragment.
                var lI = (byte)BitManipulator.GetBits(h265Frame[1], 5, 3);

                // The first byte holds type 49 shifted into bits 1 to 6, with the other bits zero.
                fragmentedH265Frame[0] = NalUnitTypeFuA << 1;
                fragmentedH265Frame[1] = lI;
                // The start bit goes only on the first fragment, and the end bit only on the
                // fragment that takes the rest.
                var s = firstIteration ? 1 << 7 : 0 << 7;
                var e = lastIteration ? 1 << 6 : 0 << 6;
                var headerByte2 = s | e | type;
                fragmentedH265Frame[2] = (byte)headerByte2;
                // The source index is the unit length minus sizeLeft, so copying starts at byte 2
                // and continues without gaps.
                Buffer.BlockCopy(h265Frame, h265Frame.Length - sizeLeft, fragmentedH265Frame, FragmentedHeaderByteSize, currentSize);
                firstIteration = false;
                sizeLeft -= currentSize;
                buffer.Add(fragmentedH265Frame);
            }
            return buffer;
        }

        /// <summary>
        /// Drops a 3-byte 00 00 01 or a 4-byte 00 00 00 01 start code.
        /// </summary>
        private static byte[] RemoveStartCodePrefix(byte[] h265Frame)
        {
            // zeroByte is 1 for a four-byte code, so data is copied from index 4. With a
            // three-byte code it is copied from index 3. Input with no code is returned as the
            // same array.
            var zeroByte = h265Frame.Length > 3 && h265Frame[0] == 0 && h265Frame[1] == 0 && h265Frame[2] == 0 && h265Frame[3] == 1 ? 1 : 0;
            if (!(h265Frame.Length > zeroByte + 2 && h265Frame[zeroByte] == 0 && h265Frame[zeroByte + 1] == 0 && h265Frame[zeroByte + 2] == 1))
            {
                return h265Frame;
            }
            var header = new byte[h265Frame.Length - zeroByte - 3];
            Buffer.BlockCopy(h265Frame, zeroByte + 3, header, 0, h265Frame.Length - zeroByte - 3);
            return header;
        }
    }


}
