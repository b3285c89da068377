using Telvonex.Core.Contracts;

namespace Telvonex.Onvif.Media
{
    /// <summary>
    /// Allowed MPEG4 encoder values; note the constructor takes the group of video length range
    /// before the frame rate range.
    /// </summary>
    public class Mpeg4Options
    {
        public Mpeg4Options(
            IntRange encodingIntervalRange,
            IntRange govLengthRange,
            IntRange frameRateRange,
            Mpeg4Profile[] mpeg4ProfilesSupported,
            VideoResolution[] resolutionsAvailable)
        {
            // Nulls are rejected so readers need no null checks; empty arrays are still accepted.
            Parameter.RequiresNotNull(encodingIntervalRange);
            Parameter.RequiresNotNull(frameRateRange);
            Parameter.RequiresNotNull(govLengthRange);
            Parameter.RequiresNotNull(mpeg4ProfilesSupported);
            Parameter.RequiresNotNull(resolutionsAvailable);

            EncodingIntervalRange = encodingIntervalRange;
            FrameRateRange = frameRateRange;
            GovLengthRange = govLengthRange;
            Mpeg4ProfilesSupported = mpeg4ProfilesSupported;
            ResolutionsAvailable = resolutionsAvailable;
        }

        /// <summary>
        /// Gets the resolutions available for MPEG4 video encoding
        /// </summary>
        public VideoResolution[] ResolutionsAvailable { get; }

        /// <summary>
        /// Gets the range of allowed values for GovLength.
        /// </summary>
        public IntRange GovLengthRange { get; }

        /// <summary>
        /// Gets the range of allowed values for frame rate
        /// </summary>
        public IntRange FrameRateRange { get; }

        /// <summary>
        /// Gets the range of allowed values for encoding interval
        /// </summary>
        public IntRange EncodingIntervalRange { get; }

        /// <summary>
        /// Gets the supported MPEG4 profiles; never null.
        /// </summary>
        public Mpeg4Profile[] Mpeg4ProfilesSupported { get; }
    }
}
