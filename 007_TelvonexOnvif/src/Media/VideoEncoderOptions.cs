using Telvonex.Core.Contracts;

namespace Telvonex.Onvif.Media
{
    /// <summary>
    /// Allowed encoder values per encoding; a null entry means the device offers no options for
    /// that encoding.
    /// </summary>
    public class VideoEncoderOptions
    {
        public VideoEncoderOptions(
            H264Options h264,
            JpegOptions jpeg,
            Mpeg4Options mpeg4,
            IntRange qualityRange)
        {
            // Only the quality range is required; the per encoding options may be null.
            Parameter.RequiresNotNull(qualityRange);
            H264 = h264;
            Jpeg = jpeg;
            Mpeg4 = mpeg4;
            QualityRange = qualityRange;
        }

        /// <summary>
        /// Gets the H264 encoding options. 
        /// </summary>
        public H264Options H264 { get; }

        /// <summary>
        /// Gets the Jpeg encoding options.
        /// </summary>
        public JpegOptions Jpeg { get; }

        /// <summary>
        /// Gets the MPEG4 encoding options.
        /// </summary>
        public Mpeg4Options Mpeg4 { get; }

        /// <summary>
        /// Gets the range of allowed quality values.
        /// </summary>
        public IntRange QualityRange { get; }
    }
}
