/*
 * Chooses at most one video transform for a stream: dewarping, stitching or redaction. Each public
 * constructor takes one sub-configuration, refuses null and sets the other two to their shared off
 * instances (NoDewarp, NoStitching, NoRedaction). The private constructor sets all three to off
 * and backs the shared NoVideoTransform. No constructor combines two transforms. The setters are
 * private and only used in constructors, so no property is ever null once built.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Redaction;
using Telvonex.MediaEngine.Stitching;

namespace Telvonex.MediaEngine.Streaming
{
    public class VideoTransformConfiguration
    {
        /// <summary>
        /// Every transform is off here; StreamConfiguration needs a non-null instance even when
        /// nothing is transformed.
        /// </summary>
        public static readonly VideoTransformConfiguration NoVideoTransform = new VideoTransformConfiguration();

        public VideoTransformConfiguration(DewarpConfiguration dewarpConfiguration)
        {
            Parameter.RequiresNotNull(dewarpConfiguration);

            DewarpConfiguration = dewarpConfiguration;
            StitcherConfiguration = StitcherConfiguration.NoStitching;
            RedactionConfiguration = RedactionConfiguration.NoRedaction;
        }

        public VideoTransformConfiguration(StitcherConfiguration videoStitcherConfiguration)
        {
            Parameter.RequiresNotNull(videoStitcherConfiguration);

            StitcherConfiguration = videoStitcherConfiguration;
            DewarpConfiguration = DewarpConfiguration.NoDewarp;
            RedactionConfiguration = RedactionConfiguration.NoRedaction;
        }

        public VideoTransformConfiguration(RedactionConfiguration videoRedactionConfiguration)
        {
            Parameter.RequiresNotNull(videoRedactionConfiguration);

            RedactionConfiguration = videoRedactionConfiguration;
            DewarpConfiguration = DewarpConfiguration.NoDewarp;
            StitcherConfiguration = StitcherConfiguration.NoStitching;
        }

        VideoTransformConfiguration()
        {
            DewarpConfiguration = DewarpConfiguration.NoDewarp;
            StitcherConfiguration = StitcherConfiguration.NoStitching;
            RedactionConfiguration = RedactionConfiguration.NoRedaction;
        }

        public DewarpConfiguration DewarpConfiguration { get; private set; }
        public StitcherConfiguration StitcherConfiguration { get; private set; }
        public RedactionConfiguration RedactionConfiguration { get; private set; }
    }
}
