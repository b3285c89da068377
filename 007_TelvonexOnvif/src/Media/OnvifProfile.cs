/*
 * Groups one media profile: its identifier, its name, a flag for whether it is fixed, and the
 * video source, video encoder, audio source, audio encoder and PTZ configurations it binds
 * together. The constructor sets every value once, and the class only reads them afterwards.
 */
using Telvonex.Onvif.Ptz;
// Ignore Spelling: Ptz

namespace Telvonex.Onvif.Media
{
    public class OnvifProfile
    {
        /// <summary>
        /// No argument is checked, so any configuration may be null, for example in a profile
        /// without audio; readers must test for null before use.
        /// </summary>
        public OnvifProfile(ProfileId profileId, string name, bool isFixed, VideoSourceConfiguration videoSource, VideoEncoderConfiguration videoEncoder, AudioSourceConfiguration audioSource, AudioEncoderConfigurationInfo audioEncoderInfo, PtzConfiguration ptzConfiguration)
        {
            ProfileId = profileId;
            Name = name;
            IsFixed = isFixed;
            VideoSource = videoSource;
            VideoEncoder = videoEncoder;
            AudioSource = audioSource;
            AudioEncoderInfo = audioEncoderInfo;
            PtzConfiguration = ptzConfiguration;
        }

        public ProfileId ProfileId { get; private set; }

        public string Name { get; private set; }

        public bool IsFixed { get; private set; }

        public VideoSourceConfiguration VideoSource { get; private set; }

        public VideoEncoderConfiguration VideoEncoder { get; private set; }

        public AudioSourceConfiguration AudioSource { get; private set; }

        public AudioEncoderConfigurationInfo AudioEncoderInfo { get; private set; }

        public PtzConfiguration PtzConfiguration { get; private set; }
    }
}
