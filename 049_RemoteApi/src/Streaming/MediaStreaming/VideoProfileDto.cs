using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// One video stream setting: encoding, frame rate, resolution and compression.
    /// </summary>
    [DataContract]
    public class VideoProfileDto
    {
        public VideoProfileDto(VideoEncodingDto encoding, int frameRate, ImageResolutionDto resolution, int compression)
        {
            Encoding = encoding;
            FrameRate = frameRate;
            Resolution = resolution;
            Compression = compression;
        }

        [DataMember]
        public VideoEncodingDto Encoding { get; private set; }

        [DataMember]
        public int FrameRate { get; private set; }

        [DataMember]
        public ImageResolutionDto Resolution { get; private set; }

        [DataMember]
        public int Compression { get; private set; }
    }
}
