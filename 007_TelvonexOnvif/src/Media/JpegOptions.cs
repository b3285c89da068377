using Telvonex.Core.Contracts;

namespace Telvonex.Onvif.Media
{
    /// <summary>
    /// Allowed JPEG encoder values reported by a device; there is no group of video length for this
    /// encoding.
    /// </summary>
    public class JpegOptions
    {
        /// <summary>
        /// Constructs a  JpegOptions from components
        /// </summary>
        /// <param name="encodingIntervalRange">The jpeg encoding interval range</param>
        /// <param name="frameRateRange">The jpeg framerate range</param>
        /// <param name="resolutionsAvailable">The resolutions available for the device for jpeg encoding</param>
        public JpegOptions(IntRange encodingIntervalRange, IntRange frameRateRange, VideoResolution[] resolutionsAvailable)
        {
            // Nulls are rejected so readers need no null checks; empty resolution lists are still
            // allowed.
            Parameter.RequiresNotNull(encodingIntervalRange);
            Parameter.RequiresNotNull(frameRateRange);
            Parameter.RequiresNotNull(resolutionsAvailable);

            EncodingIntervalRange = encodingIntervalRange;
            FrameRateRange = frameRateRange;
            ResolutionsAvailable = resolutionsAvailable;
        }

        /// <summary>
        /// Gets the range of allowed values for encoding interval
        /// </summary>
        public IntRange EncodingIntervalRange { get; private set; }

        /// <summary>
        /// Gets the range of allowed values for frame rate
        /// </summary>
        public IntRange FrameRateRange { get; private set; }

        /// <summary>
        /// Gets the resolutions available for Jpeg video encoding
        /// </summary>
        public VideoResolution[] ResolutionsAvailable { get; private set; }
    }
}
