/*
 * Wraps a video encoder configuration token in its own identifier type, which a string becomes
 * through the constructor or an explicit cast.
 */
using System.Globalization;

namespace Telvonex.Onvif.Media
{
    public class VideoEncoderConfigurationId : OnvifEntityId
    {
        public VideoEncoderConfigurationId(string token) : base(token)
        {
        }

        public static explicit operator VideoEncoderConfigurationId(string token)
        {
            return new VideoEncoderConfigurationId(token);
        }

        public override string ToString()
        {
            // The token "v1" prints as Video encoder configuration "v1".
            return string.Format(CultureInfo.InvariantCulture, "Video encoder configuration \"{0}\"", Token);
        }
    }
}
