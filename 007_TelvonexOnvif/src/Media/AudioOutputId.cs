/*
 * Wraps an audio output token in its own identifier type; ToString prints the token "out1" as
 * Audio output "out1", formatted under the invariant culture.
 */
using System.Globalization;

namespace Telvonex.Onvif.Media
{
    public class AudioOutputId : OnvifEntityId
    {
        public AudioOutputId(string token) : base(token)
        {
        }

        public static explicit operator AudioOutputId(string token)
        {
            return new AudioOutputId(token);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Audio output \"{0}\"", Token);
        }
    }
}
