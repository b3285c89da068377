/*
 * Container that carries one of three frame transforms: dewarping, stitching or redaction. Each
 * constructor checks its argument for null and fills only its own property, so consumers tell the
 * kind by which property is non-null.
 */
namespace Client.Common.FrameDecoding
{
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Exactly one of the configurations is set, depending on which constructor was used; the
    /// others stay null.
    /// </summary>
    public class FrameTransformConfiguration
    {
        /// <summary>
        /// All properties are get-only, and each is assigned by a single constructor, so no
        /// instance can ever have two configurations set.
        /// </summary>
        public FrameTransformConfiguration(FrameDewarpConfiguration frameDewarpConfiguration)
        {
            Parameter.RequiresNotNull(frameDewarpConfiguration);
            this.FrameDewarpConfiguration = frameDewarpConfiguration;
        }

        public FrameTransformConfiguration(FrameStitchConfiguration frameStitchConfiguration)
        {
            Parameter.RequiresNotNull(frameStitchConfiguration);
            this.FrameStitchConfiguration = frameStitchConfiguration;
        }

        public FrameTransformConfiguration(FrameRedactionConfiguration frameRedactionConfiguration)
        {
            Parameter.RequiresNotNull(frameRedactionConfiguration);
            this.FrameRedactionConfiguration = frameRedactionConfiguration;
        }

        public FrameDewarpConfiguration FrameDewarpConfiguration { get; }

        public FrameRedactionConfiguration FrameRedactionConfiguration { get; }


        public FrameStitchConfiguration FrameStitchConfiguration { get; }
    }
}
