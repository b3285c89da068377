using Telvonex.Core.Contracts;

namespace Telvonex.Onvif.Media
{
    /// <summary>
    /// Allowed H264 encoder values reported by a device; every range and list is required.
    /// </summary>
    public class H264Options
    {
        public H264Options(IntRange encodingIntervalRange, IntRange frameRateRange, IntRange govLengthRange, H264Profile[] h264ProfilesSupported, VideoResolution[] resolutionsAvailable)
        {
            // Null ranges or lists are rejected here, so readers may use them without null checks;
            // empty arrays are still accepted.
            Parameter.RequiresNotNull(encodingIntervalRange);
            Parameter.RequiresNotNull(frameRateRange);
            Parameter.RequiresNotNull(govLengthRange);
            Parameter.RequiresNotNull(h264ProfilesSupported);
            Parameter.RequiresNotNull(resolutionsAvailable);

            EncodingIntervalRange = encodingIntervalRange;
            FrameRateRange = frameRateRange;
            GovLengthRange = govLengthRange;
            H264ProfilesSupported = h264ProfilesSupported;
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
        /// Gets the range of allowed values for GovLength
        /// </summary>
        public IntRange GovLengthRange { get; private set; }

        /// <summary>
        /// Gets the supported h264 profiles
        /// </summary>
        public H264Profile[] H264ProfilesSupported { get; private set; }

        /// <summary>
        /// Gets the resolutions available for H264 video encoding
        /// </summary>
        public VideoResolution[] ResolutionsAvailable { get; private set; }
    }
}
