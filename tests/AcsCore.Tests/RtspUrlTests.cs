using System;
using AcsCore.VapixMediaStreaming;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using Xunit;

namespace AcsCore.Tests
{
    /// <summary>
    /// The camera stream URLs the server asks cameras for (the address is a placeholder camera on this
    /// machine; nothing connects).
    /// </summary>
    public class RtspUrlTests
    {
        private static TelvonexCamera Camera(SchemaMode schema = SchemaMode.Http) =>
            new TelvonexCamera("127.0.0.1", 1, 8080, 8443, 7, "root", "pass", "eth0", schema);

        [Fact]
        public void LiveUrlCarriesTheVideoAndAudioRequest()
        {
            var video = new VideoConfiguration(new VideoView(0), new VideoEncodingConfiguration(VideoEncoding.H264, "1280x720", 30), 15);
            var configuration = new VapixMediaStreamConfiguration(video, null, AudioRequest.AudioRequired);

            var url = VapixRtspUrlBuilder.GetLiveUrl(configuration, Camera());

            Assert.Equal("rtsp", url.Scheme);
            Assert.Equal("127.0.0.1", url.Host);
            Assert.Contains("videocodec=h264", url.Query);
            Assert.Contains("resolution=1280x720", url.Query);
            Assert.Contains("compression=30", url.Query);
            Assert.Contains("audio=1", url.Query);
        }

        [Fact]
        public void Av1LiveUrlCarriesTheKeyFrameInterval()
        {
            var video = new VideoConfiguration(new VideoView(0), new VideoEncodingConfiguration(VideoEncoding.AV1, keyFrameInterval: 32));

            var url = VapixRtspUrlBuilder.GetLiveUrl(new VapixMediaStreamConfiguration(video, null, AudioRequest.AudioRequired), Camera());

            Assert.Contains("videocodec=av1", url.Query);
            Assert.Contains("videokeyframeinterval=32", url.Query);
        }

        [Fact]
        public void MjpegUrlRefusesOtherEncodings()
        {
            var video = new VideoConfiguration(new VideoView(0), new VideoEncodingConfiguration(VideoEncoding.H264));

            Assert.Throws<GeneralMediaException>(() => VapixMjpegUrlBuilder.GetUrl(Camera(), video));
        }

        [Fact]
        public void MjpegUrlFollowsTheCameraSchema()
        {
            var video = new VideoConfiguration(new VideoView(0), new VideoEncodingConfiguration(VideoEncoding.Mjpeg, "640x480"));

            var url = VapixMjpegUrlBuilder.GetUrl(Camera(SchemaMode.Https), video);

            Assert.Equal("https", url.Scheme);
            Assert.Equal(8443, url.Port);
            Assert.Contains("resolution=640x480", url.Query);
        }

        [Fact]
        public void MetadataUrlOnlyForTheMetadataFormat()
        {
            var url = VapixRtspUrlBuilder.GetMetadataUrl(new ApplicationDataConfiguration(ApplicationDataFormat.Metadata, "eventtopic=onvif:Device"), Camera());

            Assert.Contains("video=0&audio=0&metadata=1&event=on&eventtopic=onvif:Device", url.Query);
            Assert.Throws<ArgumentException>(() => VapixRtspUrlBuilder.GetMetadataUrl(new ApplicationDataConfiguration(ApplicationDataFormat.Events, ""), Camera()));
        }
    }
}
