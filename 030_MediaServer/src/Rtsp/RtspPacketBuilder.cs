namespace MediaServer.Rtsp
{
    using System;
    using System.Collections.Generic;

    using MediaServer.RtpH264;
    using MediaServer.RtpH265;
    using MediaServer.RtpJpeg;
    using MediaServer.RtpMpeg4;

    using Telvonex.MediaStreaming;

    /// <summary>
    /// Turns media frames into RTP packets interleaved on the RTSP connection: video on channel 0
    /// (RTCP 1), audio on channel 2 (RTCP 3). Each stream has its own sequence numbers; timestamps
    /// count from the start time at the stream's clock rate. A frame split by the payload builder
    /// has the marker bit on its last packet.
    /// </summary>
    public class RtspPacketBuilder
    {
        private const byte VideoChannel = 0;
        private const byte AudioChannel = 2;
        private const byte RtcpByePacketType = 203;

        private readonly RtpH264PayloadBuilder h264PayloadBuilder = new RtpH264PayloadBuilder();
        private readonly RtpH265PayloadBuilder h265PayloadBuilder = new RtpH265PayloadBuilder();
        private readonly RtpMpeg4PayloadBuilder mpeg4PayloadBuilder = new RtpMpeg4PayloadBuilder();
        private readonly RtpJpegPayloadBuilder jpegPayloadBuilder = new RtpJpegPayloadBuilder();

        private DateTime startTime;
        private int audioFrequency;
        private int videoFrequency;
        private uint audioPayloadId;
        private uint videoPayloadId;
        private AudioEncoding audioEncoding;
        private VideoEncoding videoEncoding;
        private ushort videoSequenceNumber;
        private ushort audioSequenceNumber;

        public RtspPacketBuilder()
        {
            this.RtpHeaderSsrc = (uint)RandomPositiveNumber.Generate(1, int.MaxValue);
            this.videoSequenceNumber = (ushort)RandomPositiveNumber.Generate(0, ushort.MaxValue);
            this.audioSequenceNumber = (ushort)RandomPositiveNumber.Generate(0, ushort.MaxValue);
        }

        public uint RtpHeaderSsrc { get; }

        public void Init(DateTime startTime, int audioFrequency, int videoFrequency, uint audioPayloadId, uint videoPayloadId, AudioEncoding audioEncoding, VideoEncoding videoEncoding)
        {
            this.startTime = startTime;
            this.audioFrequency = audioFrequency;
            this.videoFrequency = videoFrequency;
            this.audioPayloadId = audioPayloadId;
            this.videoPayloadId = videoPayloadId;
            this.audioEncoding = audioEncoding;
            this.videoEncoding = videoEncoding;
        }

        public uint Timestamp(double timeInSec, int frequency)
        {
            return unchecked((uint)(long)Math.Round(timeInSec * frequency));
        }

        public uint Timestamp(DateTime time, int frequency)
        {
            return this.Timestamp((time - this.startTime).TotalSeconds, frequency);
        }

        /// <summary>
        /// The sequence number the next packet of the stream gets (for the RTP-Info header).
        /// </summary>
        public ushort NextSequenceNumber(ResourceStreamType streamType)
        {
            return streamType == ResourceStreamType.Video ? this.videoSequenceNumber : this.audioSequenceNumber;
        }

        public IEnumerable<RtspMediaPacket> BuildRtspPackets(MediaFrame mediaFrame)
        {
            switch (mediaFrame.MajorFormat)
            {
                case MajorFormat.Video:
                    return this.BuildPackets(
                        this.BuildVideoPayloads(mediaFrame),
                        VideoChannel,
                        (int)this.videoPayloadId,
                        this.videoEncoding,
                        this.Timestamp(mediaFrame.StartTime, this.videoFrequency),
                        ResourceStreamType.Video);
                case MajorFormat.Audio:
                    return this.BuildPackets(
                        this.BuildAudioPayloads(mediaFrame),
                        AudioChannel,
                        (int)this.audioPayloadId,
                        VideoEncoding.None,
                        this.Timestamp(mediaFrame.StartTime, this.audioFrequency),
                        ResourceStreamType.Audio);
                default:
                    return new RtspMediaPacket[0];
            }
        }

        public RtspInterleavedData BuildByePacketVideo()
        {
            return this.BuildByePacket(VideoChannel + 1);
        }

        public RtspInterleavedData BuildByePacketAudio()
        {
            return this.BuildByePacket(AudioChannel + 1);
        }

        private List<byte[]> BuildVideoPayloads(MediaFrame mediaFrame)
        {
            var data = mediaFrame.GetData();
            switch (this.videoEncoding)
            {
                case VideoEncoding.H264:
                    return this.h264PayloadBuilder.BuildPayload(data);
                case VideoEncoding.H265:
                    return this.h265PayloadBuilder.BuildPayload(data);
                case VideoEncoding.Mpeg4:
                    return this.mpeg4PayloadBuilder.BuildPayload(data, mediaFrame.IsSyncPoint);
                case VideoEncoding.Jpeg:
                case VideoEncoding.JpegSnapshot:
                case VideoEncoding.MotionJpeg:
                    return this.jpegPayloadBuilder.BuildPayload(data);
                default:
                    throw new NotSupportedException("RTP packetising of " + this.videoEncoding + " video is not supported.");
            }
        }

        /// <summary>
        /// AAC gets the RFC 3640 AU header section (one 13-bit size, 3-bit index header); other
        /// audio goes as it is.
        /// </summary>
        private List<byte[]> BuildAudioPayloads(MediaFrame mediaFrame)
        {
            var data = mediaFrame.GetData();
            if (this.audioEncoding != AudioEncoding.Aac)
            {
                return new List<byte[]> { data };
            }

            var payload = new byte[data.Length + 4];
            payload[0] = 0x00;
            payload[1] = 0x10;
            payload[2] = (byte)((data.Length >> 5) & 0xFF);
            payload[3] = (byte)((data.Length & 0x1F) << 3);
            Buffer.BlockCopy(data, 0, payload, 4, data.Length);
            return new List<byte[]> { payload };
        }

        private IEnumerable<RtspMediaPacket> BuildPackets(List<byte[]> payloads, byte channel, int payloadType, VideoEncoding encoding, uint timestamp, ResourceStreamType streamType)
        {
            var packets = new List<RtspMediaPacket>(payloads.Count);
            for (var i = 0; i < payloads.Count; i++)
            {
                var rtpPacket = new RtpPacket(payloads[i])
                {
                    Marker = i == payloads.Count - 1,
                    SequenceNumber = this.TakeSequenceNumber(streamType),
                    Timestamp = timestamp
                };
                packets.Add(new RtspMediaPacket(channel, this.RtpHeaderSsrc, payloadType, encoding, rtpPacket));
            }

            return packets;
        }

        private ushort TakeSequenceNumber(ResourceStreamType streamType)
        {
            if (streamType == ResourceStreamType.Video)
            {
                return this.videoSequenceNumber++;
            }

            return this.audioSequenceNumber++;
        }

        private RtspInterleavedData BuildByePacket(int channel)
        {
            var ssrc = this.RtpHeaderSsrc;
            return new RtspInterleavedData(new byte[]
            {
                0x24, (byte)channel, 0x00, 0x08,
                0x81, RtcpByePacketType, 0x00, 0x01,
                (byte)(ssrc >> 24), (byte)(ssrc >> 16), (byte)(ssrc >> 8), (byte)ssrc
            });
        }
    }
}
