/*
 * Turns one video profile into display strings, all computed once in the constructor: the frame
 * rate with an fps suffix, the resolution, an encoding label, and a compression line prefixed by a
 * localized label. It also keeps the encoding capabilities passed alongside and flags whether the
 * encoding is anything other than H264. Formatting uses the invariant culture, so a frame rate of
 * 12.5 reads "12.5 fps" in any user locale.
 */
using System.Globalization;
using Client.Properties;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    public class MediaProfileViewModel
    {
        public MediaProfileViewModel(VideoProfileDto videoProfile, MediaEncodingCapabilitiesDto mediaEncodingCapabilities)
        {
            MediaEncodingCapabilities = mediaEncodingCapabilities;
            FrameRate = ToFrameRateText(videoProfile.FrameRate);
            Resolution = videoProfile.Resolution.ToString();
            Encoding = videoProfile.Encoding.ToDisplayString();
            Compression = ToCompressionText(videoProfile.Compression);
            // True for every encoding except H264.
            IsNonH264Encoding = videoProfile.Encoding != VideoEncodingDto.H264;
        }

        public MediaEncodingCapabilitiesDto MediaEncodingCapabilities { get; private set; }

        public string Resolution {get; private set;}

        public string FrameRate {get; private set; }

        public string Encoding {get; private set; }

        public string Compression{ get; private set; }

        public bool IsNonH264Encoding { get; private set; }
        
        /// <summary>
        /// Joins resolution, frame rate and encoding with single spaces; compression is left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "{0} {1} {2}",
                Resolution,
                FrameRate,
                Encoding);
        }

        private static string ToFrameRateText(double frameRate)
        {
            return string.Format(CultureInfo.InvariantCulture,
                "{0} fps",
                frameRate);
        }

        /// <summary>
        /// Gives the resource label, a colon and the number, so a compression of 30 yields the
        /// label followed by ": 30".
        /// </summary>
        private static string ToCompressionText(int compression)
        {
            return string.Format(CultureInfo.InvariantCulture,
                "{0}: {1}",
                Resources.MediaProfilesDialog_MediaProfileCompressionToolTip,
                compression);
        }
    }
}
