using System;
using System.Linq;
using MediaServer.MediaStreaming.Filters;
using MediaServer.Sdp;
using Telvonex.DependencyInjection;
using Telvonex.MediaStreaming;
using Xunit;

namespace MediaServer.Tests
{
    /// <summary>
    /// The SDP the server answers DESCRIBE with, built from the stream's media type frame.
    /// </summary>
    [Collection(nameof(ServiceResolver))]
    public class SdpTests
    {
        internal static readonly byte[] Sps = { 0x67, 0x4D, 0x40, 0x1F, 0x96, 0x54 };
        internal static readonly byte[] Pps = { 0x68, 0xEE, 0x3C, 0x80 };

        static SdpTests()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<ITelvonexMediaTypeService>();
            ServiceResolver.SetDefaultResolver(builder.Build());
        }

        [Fact]
        public void DescribeAnswerParsesBackWithVideoAndAudioTracks()
        {
            var mediaTypeService = ServiceResolver.Resolve<ITelvonexMediaTypeService>();
            var codecData = new byte[] { 0, 0, 0, 1 }.Concat(Sps).Concat(new byte[] { 0, 0, 0, 1 }).Concat(Pps).ToArray();
            var typeFrame = mediaTypeService.CreateMediaTypeFrame(new[]
            {
                TelvonexMediaType.CreateVideoType(VideoEncoding.H264, new Resolution(1920, 1080), 30, codecData),
                TelvonexMediaType.CreateAudioType(AudioEncoding.Aac, 16000, 32000)
            });
            var parser = new HeaderFrameParser();
            parser.Write(new MediaFrame(MajorFormat.Bson, true, false, DateTime.UtcNow, typeFrame.Data));

            var sdpText = parser.GetSdpData("127.0.0.1", TimeSpan.MaxValue).ToString();
            var parsed = SdpSessionDescription.Parse(sdpText);

            Assert.Equal("127.0.0.1", parsed.Origin.UnicastAddress);
            Assert.Equal("npt=0.000-", parsed.AttributeCollection.ValueAttributes["range"].Value);
            Assert.Equal(2, parsed.MediaDescriptions.Count);
            var video = parsed.MediaDescriptions[0];
            Assert.Equal(MediaType.Video, video.MediaNameAddress.MediaType);
            Assert.Equal("96 H264/90000", video.AttributeCollection.ValueAttributes["rtpmap"].Value);
            var fmtp = video.AttributeCollection.ValueAttributes["fmtp"].Value;
            Assert.Contains("packetization-mode=1", fmtp);
            Assert.Contains("profile-level-id=4D401F", fmtp);
            Assert.Contains("sprop-parameter-sets=" + Convert.ToBase64String(Sps) + "," + Convert.ToBase64String(Pps), fmtp);
            var audio = parsed.MediaDescriptions[1];
            Assert.Equal(MediaType.Audio, audio.MediaNameAddress.MediaType);
            Assert.Equal("97 mpeg4-generic/16000/1", audio.AttributeCollection.ValueAttributes["rtpmap"].Value);
            Assert.Contains("config=1408", audio.AttributeCollection.ValueAttributes["fmtp"].Value);
        }

        [Fact]
        public void UdpMediaLineParses()
        {
            Assert.Equal(TransportProtocolType.Udp, new SdpMediaNameAddress("m=audio 49230 udp 0").TransportProtocol);
        }

        [Fact]
        public void VideoEncodingWithoutRtpMappingGivesNoVideoTrack()
        {
            var mediaTypeService = ServiceResolver.Resolve<ITelvonexMediaTypeService>();
            var typeFrame = mediaTypeService.CreateMediaTypeFrame(TelvonexMediaType.CreateVideoType(VideoEncoding.AV1, new Resolution(640, 480), 25));
            var parser = new HeaderFrameParser();
            parser.Write(new MediaFrame(MajorFormat.Bson, true, false, DateTime.UtcNow, typeFrame.Data));

            Assert.Empty(parser.GetSdpData("127.0.0.1", TimeSpan.FromSeconds(12.5)).MediaDescriptions);
        }
    }
}
