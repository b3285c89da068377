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

        /// <summary>
        /// With the Zipstream strength and profile and the removable overlay mode of the stream.
        /// </summary>
        public VideoProfileDto(VideoEncodingDto encoding, int frameRate, ImageResolutionDto resolution, int compression,
            ZipStreamStrength zipStreamStrength, ZipStreamProfileName zipstreamProfileName, RemovableOverlayMode removableOverlayMode)
            : this(encoding, frameRate, resolution, compression)
        {
            ZipStreamStrength = zipStreamStrength;
            ZipstreamProfileName = zipstreamProfileName;
            RemovableOverlayMode = removableOverlayMode;
        }

        [DataMember]
        public VideoEncodingDto Encoding { get; private set; }

        [DataMember]
        public int FrameRate { get; private set; }

        [DataMember]
        public ImageResolutionDto Resolution { get; private set; }

        [DataMember]
        public int Compression { get; private set; }

        [DataMember]
        public ZipStreamStrength ZipStreamStrength { get; private set; }

        [DataMember]
        public ZipStreamProfileName ZipstreamProfileName { get; private set; }

        [DataMember]
        public RemovableOverlayMode RemovableOverlayMode { get; private set; }
    }
}
