/*
 * Wraps an audio encoder configuration token in its own identifier type, which a plain string
 * becomes only through the constructor or an explicit cast.
 */
using System.Globalization;

namespace Telvonex.Onvif.Media
{
    public class AudioEncoderConfigurationId : OnvifEntityId
    {
        public AudioEncoderConfigurationId(string token) : base(token)
        {
        }

        public static explicit operator AudioEncoderConfigurationId(string token)
        {
            return new AudioEncoderConfigurationId(token);
        }

        public override string ToString()
        {
            // The token "a1" prints as Audio encoder configuration "a1", formatted under the
            // invariant culture.
            return string.Format(CultureInfo.InvariantCulture, "Audio encoder configuration \"{0}\"", Token);
        }
    }
}
