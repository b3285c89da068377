/*
 * Builds the wire form of one RTP packet sent over an RTSP connection: a four-byte interleave
 * prefix (0x24, channel, length), a 12-byte RTP header built from the packet's fields, the given
 * SSRC and payload type, then the payload. For H.264 and H.265 a leading three-byte start code is
 * left out of the payload.
 */
using System;
using Telvonex.MediaStreaming;

namespace MediaServer.Rtsp
{
    public class RtspMediaPacket : RtspInterleavedData
    {
        public RtspMediaPacket(byte channel, uint ssrc, int payloadType, VideoEncoding videoEncoding, RtpPacket rtpPacket)
            : base(null)
        {
            var rtpPayload = rtpPacket.GetData();
            int rtpPayloadOffset = 0; //nessesary when need to remove the first 3 bytes from a video packet, start code

            if (videoEncoding == VideoEncoding.H264 || videoEncoding == VideoEncoding.H265)
            {
                // Only the three-byte 00 00 01 form is recognized here.
                rtpPayloadOffset = (rtpPayload.Length > 2 && rtpPayload[0] == 0 && rtpPayload[1] == 0 && rtpPayload[2] == 1) ? 3 : 0;
            }

            var rtp = BuildRtpHeader(rtpPacket, ssrc, payloadType);

            // The length covers the RTP header and the payload after any start code. For example,
            // a 1400-byte payload with a start code gives 1397 + 12 = 1409.
            uint dataLength = (ushort) (rtpPayload.Length - rtpPayloadOffset + rtp.Length);
            if (rtpPayload.Length > UInt16.MaxValue)
            {
                throw new ArgumentException("Data length must not exceed 65535.", "rtpPacket");
            }

            // Continuing the example, the prefix is 24, channel, 05, 81, and the whole packet is
            // 1413 bytes.
            var header = BuildRtspHeader(channel, (ushort)dataLength);

            var packet = new byte[header.Length + dataLength];
            Buffer.BlockCopy(header, 0, packet, 0, header.Length);
            Buffer.BlockCopy(rtp, 0, packet, header.Length, rtp.Length);
            Buffer.BlockCopy(rtpPayload, rtpPayloadOffset, packet, header.Length + rtp.Length, rtpPayload.Length - rtpPayloadOffset);
            // The assembled bytes are given to the base class only after construction, since the
            // base constructor receives null.
            SetBytes(packet);
        }


        /// <summary>
        /// The CSRC count and the extension header are not written, so the header is always 12
        /// bytes.
        /// </summary>
        private static byte[] BuildRtpHeader(RtpPacket rtpPacket, uint ssrc, int payLoadType)
        {
            var header = new byte[12];
            byte p = rtpPacket.Padding ? (byte)1 : (byte)0;
            byte x = rtpPacket.Extension ? (byte)1 : (byte)0;
            byte m = rtpPacket.Marker ? (byte)1 : (byte)0;
            // The version occupies the top two bits, followed by the padding and extension bits.
            header[0] = (byte)((rtpPacket.Version & 0x03) << 6);
            header[0] += (byte)(p << 5);
            header[0] += (byte)(x << 4);

            // The marker bit is bit 7 of byte 1; the payload type keeps only its low 7 bits.
            header[1] = (byte)(m << 7);
            header[1] += (byte)(payLoadType & 0x7f);

            header[2] = (byte)((rtpPacket.SequenceNumber & 0xFF00) >> 8);
            header[3] = (byte)(rtpPacket.SequenceNumber & 0x00FF);

            // The timestamp is scaled by MultiplyTimestampBy and then converted to a 32-bit
            // unsigned value before it is written big-endian.
            var timestamp = (uint)(rtpPacket.Timestamp * rtpPacket.MultiplyTimestampBy);
            header[4] = (byte)((timestamp & 0xFF000000) >> 24);
            header[5] = (byte)((timestamp & 0x00FF0000) >> 16);
            header[6] = (byte)((timestamp & 0x0000FF00) >> 8);
            header[7] = (byte)(timestamp & 0x000000FF);

            header[8] = (byte)((ssrc & 0xFF000000) >> 24);
            header[9] = (byte)((ssrc & 0x00FF0000) >> 16);
            header[10] = (byte)((ssrc & 0x0000FF00) >> 8);
            header[11] = (byte)(ssrc & 0x000000FF);
            return header;
        }

        /// <summary>
        /// 0x24 is the character '$' that starts interleaved data, followed by the channel and a
        /// big-endian 16-bit length.
        /// </summary>
        private static byte[] BuildRtspHeader(byte channel, ushort rtpLength)
        {
            return new byte[] { 0x24, channel, (byte)((rtpLength & 0xFF00) >> 8), (byte)(rtpLength & 0x00FF) };
        }
    }
}
