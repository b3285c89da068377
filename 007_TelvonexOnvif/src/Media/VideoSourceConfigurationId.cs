/*
 * Wraps a video source configuration token in its own identifier type, which a string becomes
 * through the constructor or an explicit cast.
 */
using System.Globalization;

namespace Telvonex.Onvif.Media
{
    public class VideoSourceConfigurationId : OnvifEntityId
    {
        public VideoSourceConfigurationId(string token) : base(token)
        {
        }

        public static explicit operator VideoSourceConfigurationId(string token)
        {
            return new VideoSourceConfigurationId(token);
        }

        public override string ToString()
        {
            // The token "vs1" prints as Video source configuration "vs1".
            return string.Format(CultureInfo.InvariantCulture, "Video source configuration \"{0}\"", Token);
        }
    }
}
