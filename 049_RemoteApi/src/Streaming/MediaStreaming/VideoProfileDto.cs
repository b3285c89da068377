/*
 * Describes one video stream setting: encoding, frame rate, resolution and compression, plus
 * Zipstream strength, Zipstream profile name and removable overlay mode. All three constructors
 * chain to the four-value one, and values a constructor does not take stay at their defaults.
 * Properties have private setters, so With is the way to get a changed copy.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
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
        /// With the Zipstream strength of the stream (the client's recording stream profiles).
        /// </summary>
        public VideoProfileDto(VideoEncodingDto encoding, int frameRate, ImageResolutionDto resolution, int compression,
            ZipStreamStrength zipStreamStrength)
            : this(encoding, frameRate, resolution, compression)
        {
            ZipStreamStrength = zipStreamStrength;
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

        /// <summary>
        /// A copy with the given settings changed; a null argument keeps the current value.
        /// </summary>
        public VideoProfileDto With(VideoEncodingDto? encoding = null, int? frameRate = null, ImageResolutionDto resolution = null,
            int? compression = null, ZipStreamStrength? zipStreamStrength = null)
        {
            // A null argument means keep, so a value can only be replaced, never cleared:
            // With(frameRate: 15) on a profile with frame rate 30 returns the same profile with
            // 15. The Zipstream profile name and overlay mode are always carried over, because the
            // seven-value constructor is used.
            return new VideoProfileDto(encoding ?? Encoding, frameRate ?? FrameRate, resolution ?? Resolution, compression ?? Compression,
                zipStreamStrength ?? ZipStreamStrength, ZipstreamProfileName, RemovableOverlayMode);
        }

        [DataMember]
        public VideoEncodingDto Encoding { get; private set; }

        [DataMember]
        public int FrameRate { get; private set; }

        /// <summary>
        /// May hold a numeric or a text resolution. Compare with IsIdentical, because neither
        /// resolution type overrides Equals.
        /// </summary>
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
