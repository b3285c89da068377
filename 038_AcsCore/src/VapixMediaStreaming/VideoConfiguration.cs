/*
 * Holds an immutable video request: which view to stream, how to encode it, an optional target
 * frame rate and optional overlay switches. VapixRtspUrlBuilder reads it to build camera, codec,
 * fps and overlay parameters.
 */
using Telvonex.Core.Contracts;

namespace AcsCore.VapixMediaStreaming
{
    /// <summary>
    /// An immutable video media configuration that can be used with <see cref="VapixRtspUrlBuilder"/>.
    /// </summary>
    public class VideoConfiguration
    {
        public VideoConfiguration(
            VideoView source,
            VideoEncodingConfiguration encodingConfiguration,
            double? targetFrameRate = null,
            VideoOverlayConfiguration? overlayConfiguration = null)
        {
            // Source and encoding are required. Frame rate and overlay may stay null, and the
            // builder then sends no fps or overlay keys.
            Parameter.RequiresNotNull(source, "source");
            Parameter.RequiresNotNull(encodingConfiguration, "encodingConfiguration");

            Source = source;
            EncodingConfiguration = encodingConfiguration;
            TargetFrameRate = targetFrameRate;
            OverlayConfiguration = overlayConfiguration;
        }

        /// <summary>
        /// Zero stands for the highest frame rate. The builder checks for it by equality and sends
        /// fps=0, so it is not treated as an invalid zero request.
        /// </summary>
        public static double MaxTargetFrameRate => 0;
        public VideoView Source { get; private set; }
        public VideoEncodingConfiguration EncodingConfiguration { get; private set; }
        public double? TargetFrameRate { get; private set; }
        public VideoOverlayConfiguration? OverlayConfiguration { get; private set; }
    }
}
