/*
 * Typed identifier for a relay output, wrapping the device token through OnvifEntityId; the
 * explicit string cast builds one, and ToString prints it as Relay output "token".
 */
using System.Globalization;

namespace Telvonex.Onvif.Devices
{
    public class RelayOutputId : OnvifEntityId
    {
        public RelayOutputId(string token) : base(token)
        {
        }

        public static explicit operator RelayOutputId(string token)
        {
            return new RelayOutputId(token);
        }

        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Relay output \"{0}\"",
                Token);
        }
    }
}
