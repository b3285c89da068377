/*
 * Wraps an audio source token in its own identifier type; ToString prints the token "mic" as Audio
 * source "mic", formatted under the invariant culture.
 */
using System.Globalization;

namespace Telvonex.Onvif.Media
{
    public class AudioSourceId : OnvifEntityId
    {
        public AudioSourceId(string token) : base(token)
        {
        }

        public static explicit operator AudioSourceId(string token)
        {
            return new AudioSourceId(token);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Audio source \"{0}\"", Token);
        }
    }
}
