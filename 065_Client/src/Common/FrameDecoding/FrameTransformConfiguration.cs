namespace Client.Common.FrameDecoding
{
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Exactly one of the two configurations is set, depending on which constructor was used; the
    /// other stays null.
    /// </summary>
    public class FrameTransformConfiguration
    {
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

        public FrameDewarpConfiguration FrameDewarpConfiguration { get; }


        public FrameStitchConfiguration FrameStitchConfiguration { get; }
    }
}
