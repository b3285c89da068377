/*
 * Describes one video encoder setting: its name, encoding, resolution, quality, rate limit,
 * optional MPEG4, H.264 and multicast parts, session timeout, and extra XML content. All values
 * are fixed at construction. GetDetailedText nests the detail text of each optional part that is
 * present into one named-value dump built by Format.NamedValues. ToString gives a short label
 * built from the name alone.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using CA.Core.Text;
using Txt = Telvonex.Core.Text.Txt;
using System.Collections.Generic;
using System.Xml;

namespace Telvonex.Onvif.Media
{
    public class VideoEncoderConfiguration
    {
        public VideoEncoderConfiguration(
            string name,
            VideoEncoding videoEncoding,
            VideoResolution videoResolution,
            double quality,
            VideoRateLimit videoRateLimit,
            Mpeg4Configuration mpeg4Configuration,
            H264Configuration h264Configuration,
            MulticastConfiguration multicast,
            string sessionTimeout,
            IReadOnlyList<XmlElement> any = null,
            IReadOnlyList<XmlAttribute> anyAttribute = null)
        {
            // Only the resolution is required; every other argument, including the codec-specific
            // parts, may be null.
            Parameter.RequiresNotNull(videoResolution);
            Name = name;
            VideoEncoding = videoEncoding;
            VideoResolution = videoResolution;
            Quality = quality;
            VideoRateLimit = videoRateLimit;
            Mpeg4Configuration = mpeg4Configuration;
            H264Configuration = h264Configuration;
            Multicast = multicast;
            SessionTimeout = sessionTimeout;
            Any = any;
            AnyAttribute = anyAttribute;
        }

        public string Name { get; }
        public VideoEncoding VideoEncoding { get; }
        public VideoResolution VideoResolution { get; }
        public double Quality { get; }
        public VideoRateLimit VideoRateLimit { get; }
        public Mpeg4Configuration Mpeg4Configuration { get; }
        public H264Configuration H264Configuration { get; }
        public MulticastConfiguration Multicast { get; }
        public string SessionTimeout { get; }
        public IReadOnlyList<XmlElement> Any { get; }
        public IReadOnlyList<XmlAttribute> AnyAttribute { get; }

        /// <summary>
        /// The label is built from Name rather than from a configuration token, so two settings
        /// with the same name print the same way.
        /// </summary>
        public override string ToString()
        {
            return Txt.I($"Video encoder configuration \"{Name}\"");
        }

        public string GetDetailedText()
        {
            // These five entries are always present, even when Name or SessionTimeout is null.
            var detailedText = new Dictionary<string, object>{
                {nameof(Name), Name},
                {nameof(VideoEncoding), VideoEncoding},
                {nameof(VideoResolution), VideoResolution},
                {nameof(Quality), Quality},
                {nameof(SessionTimeout), SessionTimeout}};

            // Each optional part is added only when it is present, and it contributes its own
            // nested detail text; Any and AnyAttribute never appear in the dump.
            if (Mpeg4Configuration != null)
            {
                detailedText.Add(nameof(Mpeg4Configuration), Mpeg4Configuration.GetDetailedText());
            }

            if (H264Configuration != null)
            {
                detailedText.Add(nameof(H264Configuration), H264Configuration.GetDetailedText());
            }

            if (VideoRateLimit != null)
            {
                detailedText.Add(nameof(VideoRateLimit), VideoRateLimit.GetDetailedText());
            }

            // Multicast.GetDetailedText also reads the multicast Address, so that address must not
            // be null whenever a multicast part is set.
            if (Multicast != null)
            {
                detailedText.Add(nameof(Multicast), Multicast.GetDetailedText());
            }

            return Format.NamedValues(detailedText);
        }
    }
}
