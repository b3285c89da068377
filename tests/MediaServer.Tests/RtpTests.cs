using System;
using System.Collections.Generic;
using System.Linq;
using MediaServer.MediaStreaming.Filters;
using MediaServer.MediaStreaming.RtspOverHttp;
using MediaServer.Rtsp;
using Telvonex.MediaStreaming;
using Xunit;

namespace MediaServer.Tests
{
    /// <summary>
    /// Frames written to the RTSP filter come out as RTP packets interleaved on the RTSP connection.
    /// </summary>
    public class RtpTests
    {
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void H264FrameBecomesOneInterleavedRtpPacket()
        {
            var output = new CollectingFilter();
            var filter = new MediaFrameToRtspWriteFilter(output);
            filter.Init(Start, 16000, 90000, 97, 96, AudioEncoding.None, VideoEncoding.H264);
            var expectedSequence = filter.NextSequenceNumber(MajorFormat.Video);
            var nal = new byte[] { 0x65, 0x88, 0x84, 0x00, 0x33 };

            filter.Write(new MediaFrame(MajorFormat.Video, true, false, Start.AddSeconds(1), new byte[] { 0, 0, 1 }.Concat(nal).ToArray()));

            var packet = Assert.Single(output.Packets).GetBytes();
            Assert.Equal(new byte[] { 0x24, 0x00, 0x00, (byte)(12 + nal.Length) }, packet.Take(4).ToArray());
            var rtp = packet.Skip(4).ToArray();
            Assert.Equal(0x80, rtp[0]);
            Assert.Equal(0x80 | 96, rtp[1]);
            Assert.Equal(expectedSequence, (ushort)((rtp[2] << 8) | rtp[3]));
            Assert.Equal(90000u, ReadUInt32(rtp, 4));
            Assert.Equal(filter.RtpHeaderSsrc, ReadUInt32(rtp, 8));
            Assert.Equal(nal, rtp.Skip(12).ToArray());
            Assert.Equal((ushort)(expectedSequence + 1), filter.NextSequenceNumber(MajorFormat.Video));
        }

        [Fact]
        public void H264FrameWithFourByteStartCodeIsSentWithoutTheStartCode()
        {
            var output = new CollectingFilter();
            var filter = new MediaFrameToRtspWriteFilter(output);
            filter.Init(Start, 16000, 90000, 97, 96, AudioEncoding.None, VideoEncoding.H264);
            var nal = new byte[] { 0x65, 0x88, 0x84, 0x00, 0x33 };

            filter.Write(new MediaFrame(MajorFormat.Video, true, false, Start, new byte[] { 0, 0, 0, 1 }.Concat(nal).ToArray()));

            Assert.Equal(nal, Assert.Single(output.Packets).GetBytes().Skip(4 + 12).ToArray());
        }

        [Fact]
        public void LargeH264FrameIsSplitIntoFuAFragmentsWithTheMarkerOnTheLast()
        {
            var output = new CollectingFilter();
            var filter = new MediaFrameToRtspWriteFilter(output);
            filter.Init(Start, 16000, 90000, 97, 96, AudioEncoding.None, VideoEncoding.H264);
            var nal = new byte[70000];
            nal[0] = 0x65;
            for (var i = 1; i < nal.Length; i++)
            {
                nal[i] = (byte)i;
            }

            filter.Write(new MediaFrame(MajorFormat.Video, true, false, Start, new byte[] { 0, 0, 1 }.Concat(nal).ToArray()));

            var rtpPackets = output.Packets.Select(p => p.GetBytes().Skip(4).ToArray()).ToList();
            Assert.Equal(2, rtpPackets.Count);
            Assert.All(rtpPackets, rtp => Assert.Equal(28, rtp[12] & 0x1F));
            Assert.Equal(0x80 | 5, rtpPackets[0][13]);
            Assert.Equal(0x40 | 5, rtpPackets[1][13]);
            Assert.Equal(0, rtpPackets[0][1] & 0x80);
            Assert.Equal(0x80, rtpPackets[1][1] & 0x80);
            var payload = rtpPackets.SelectMany(rtp => rtp.Skip(14)).ToArray();
            Assert.Equal(nal.Skip(1).ToArray(), payload);
        }

        [Fact]
        public void LargeH265FrameFragmentsKeepTheNalTypeAndTemporalId()
        {
            var output = new CollectingFilter();
            var filter = new MediaFrameToRtspWriteFilter(output);
            filter.Init(Start, 16000, 90000, 97, 96, AudioEncoding.None, VideoEncoding.H265);
            var nal = new byte[70000];
            nal[0] = 19 << 1;
            nal[1] = 0x01;

            filter.Write(new MediaFrame(MajorFormat.Video, true, false, Start, new byte[] { 0, 0, 1 }.Concat(nal).ToArray()));

            var rtpPackets = output.Packets.Select(p => p.GetBytes().Skip(4).ToArray()).ToList();
            Assert.Equal(2, rtpPackets.Count);
            Assert.All(rtpPackets, rtp => Assert.Equal(49 << 1, rtp[12]));
            Assert.All(rtpPackets, rtp => Assert.Equal(0x01, rtp[13]));
            Assert.Equal(0x80 | 19, rtpPackets[0][14]);
            Assert.Equal(0x40 | 19, rtpPackets[1][14]);
        }

        [Fact]
        public void H265FrameWithFourByteStartCodeIsSentWithoutTheStartCode()
        {
            var output = new CollectingFilter();
            var filter = new MediaFrameToRtspWriteFilter(output);
            filter.Init(Start, 16000, 90000, 97, 96, AudioEncoding.None, VideoEncoding.H265);
            var nal = new byte[] { 19 << 1, 0x01, 0xAF, 0x12 };

            filter.Write(new MediaFrame(MajorFormat.Video, true, false, Start, new byte[] { 0, 0, 0, 1 }.Concat(nal).ToArray()));

            Assert.Equal(nal, Assert.Single(output.Packets).GetBytes().Skip(4 + 12).ToArray());
        }

        [Fact]
        public void EndOfMediaSendsRtcpByeOnTheVideoControlChannel()
        {
            var output = new CollectingFilter();
            var filter = new MediaFrameToRtspWriteFilter(output);

            filter.Write(new MediaServer.MediaStreaming.EndOfMedia(true, false));

            var bye = Assert.Single(output.Packets).GetBytes();
            Assert.Equal(1, bye[1]);
            Assert.Equal(203, bye[5]);
            Assert.Equal(filter.RtpHeaderSsrc, ReadUInt32(bye, 8));
        }

        [Fact]
        public void JpegFrameSendsEachTableOfOneDqtSegmentAndSkipsWholeSegments()
        {
            var output = new CollectingFilter();
            var filter = new MediaFrameToRtspWriteFilter(output);
            filter.Init(Start, 0, 90000, 97, 26, AudioEncoding.None, VideoEncoding.MotionJpeg);
            var luma = Enumerable.Range(1, 64).Select(i => (byte)i).ToArray();
            var chroma = Enumerable.Range(101, 64).Select(i => (byte)i).ToArray();
            var scan = new byte[] { 0x12, 0x34, 0x56, 0xFF, 0xD9 };
            var jpeg = new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, 0x00, 0x06, 0xFF, 0xDA, 0x00, 0x02 } // SOI, APP1 holding FF DA
                .Concat(new byte[] { 0xFF, 0xDB, 0x00, 0x84, 0x00 }).Concat(luma).Concat(new byte[] { 0x01 }).Concat(chroma)
                .Concat(new byte[] { 0xFF, 0xC0, 0x00, 0x11, 0x08, 0x00, 0xF0, 0x01, 0x40, 0x03, 0x01, 0x21, 0x00, 0x02, 0x11, 0x01, 0x03, 0x11, 0x01 })
                .Concat(new byte[] { 0xFF, 0xDA, 0x00, 0x0C, 0x03, 0x01, 0x00, 0x02, 0x11, 0x03, 0x11, 0x00, 0x3F, 0x00 })
                .Concat(scan).ToArray();

            filter.Write(new MediaFrame(MajorFormat.Video, true, false, Start, jpeg));

            var payload = Assert.Single(output.Packets).GetBytes().Skip(4 + 12).ToArray();
            Assert.Equal(new byte[] { 40, 30 }, payload.Skip(6).Take(2).ToArray()); // 320x240 in 8-pixel blocks
            Assert.Equal(128, (payload[10] << 8) | payload[11]);
            Assert.Equal(luma.Concat(chroma).Concat(scan).ToArray(), payload.Skip(12).ToArray());
        }

        private static uint ReadUInt32(byte[] data, int offset) =>
            (uint)((data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3]);

        private sealed class CollectingFilter : IRtspFrameWriteFilter
        {
            public List<RtspInterleavedData> Packets { get; } = new List<RtspInterleavedData>();

            public void Write(RtspInterleavedData rtspPacket) => Packets.Add(rtspPacket);

            public void Start()
            {
            }

            public void Stop()
            {
            }
        }
    }
}
