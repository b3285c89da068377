/*
 * Wraps an audio source configuration token in its own identifier type, which a string becomes
 * through the constructor or an explicit cast.
 */
using System.Globalization;

namespace Telvonex.Onvif.Media
{
    public class AudioSourceConfigurationId : OnvifEntityId
    {
        public AudioSourceConfigurationId(string token) : base(token)
        {
        }

        public static explicit operator AudioSourceConfigurationId(string token)
        {
            return new AudioSourceConfigurationId(token);
        }

        public override string ToString()
        {
            // The token "asc1" prints as Audio source configuration "asc1".
            return string.Format(CultureInfo.InvariantCulture, "Audio source configuration \"{0}\"", Token);
        }
    }
}
