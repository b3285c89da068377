/*
 * Holds an immutable encoding choice, with checks on its inputs: the codec plus optional
 * resolution, compression and key frame interval. VapixRtspUrlBuilder copies each set value into
 * the query.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;

namespace AcsCore.VapixMediaStreaming
{
    /// <summary>
    /// An immutable video encoding configuration that can be used with <see cref="VapixRtspUrlBuilder"/>.
    /// </summary>
    public class VideoEncodingConfiguration
    {
        public VideoEncodingConfiguration(
            VideoEncoding encoding = VideoEncoding.Mjpeg,
            string? resolution = null,
            int? compression = null,
            int? keyFrameInterval = null)
        {
            // MJPEG is the default encoding, and None is rejected.
            Parameter.Requires(encoding != VideoEncoding.None);

            if (compression.HasValue)
            {
                // The range check is inclusive, so 0 and 100 are both accepted. The builder relies
                // on this and sends the value without further checks.
                Parameter.Requires((compression.Value >= 0) && (compression.Value <= 100));
            }

            if (keyFrameInterval.HasValue)
            {
                // An interval of 0 is allowed. Whether an interval is accepted for a given
                // encoding is decided later by the builder, not here.
                Parameter.Requires((keyFrameInterval.Value >= 0));
            }

            Encoding = encoding;
            Resolution = resolution;
            Compression = compression;
            KeyFrameInterval = keyFrameInterval;
        }

        public VideoEncoding Encoding { get; private set; }

        public string? Resolution { get; private set; }

        public int? Compression { get; private set; }

        public int? KeyFrameInterval { get; private set; }
    }
}
