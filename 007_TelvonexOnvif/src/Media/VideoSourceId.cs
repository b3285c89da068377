/*
 * Wraps a video source token in its own identifier type; ToString prints the token "cam" as Video
 * source "cam", formatted under the invariant culture.
 */
using System.Globalization;

namespace Telvonex.Onvif.Media
{
    public class VideoSourceId : OnvifEntityId
    {
        public VideoSourceId(string token) : base(token)
        {
        }

        public static explicit operator VideoSourceId(string token)
        {
            return new VideoSourceId(token);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Video source \"{0}\"", Token);
        }
    }
}
