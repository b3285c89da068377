/*
 * String extension methods that turn CSV cell text into SIP settings values. Each parser
 * normalises the text and looks for a recognised form. When none fits, it throws
 * ParameterParseException with the original text.
 */
using System.Collections.Generic;
using System.Globalization;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

namespace Client.Management.SessionInitiationProtocol.CsvHandling
{
    public static class ParameterParse
    {
        private static readonly ICollection<string> ToInterpretAsFalsey = new List<string> { "false", "0", "off", "no" };
        private static readonly ICollection<string> ToInterpretAsTruthy = new List<string> { "true", "1", "on", "yes" };

        private static readonly string ToInterpretAsSend = "send";
        private static readonly string ToInterpretAsReceive = "rec";
        private static readonly string ToInterpretAsInfinity = "inf";
        private static readonly string ToInterpretAsTcp = "tcp";
        private static readonly string ToInterpretAsUdp = "udp";

        public static bool ToBool(this string valueString)
        {
            // Matches whole words only, after trimming and lowercasing: " Yes " gives true, "OFF"
            // gives false, and "y" throws. A null string throws from Trim before any
            // ParameterParseException can be raised.
            var trimmedLower = valueString.Trim().ToLower(CultureInfo.InvariantCulture);

            if (ToInterpretAsFalsey.Contains(trimmedLower))
            {
                return false;
            }

            if (ToInterpretAsTruthy.Contains(trimmedLower))
            {
                return true;
            }

            throw new ParameterParseException(valueString);
        }

        public static int ToInt(this string valueString)
        {
            // Uses the current culture. Surrounding whitespace is accepted, while text outside the
            // int range, such as "3000000000", fails and throws.
            bool parsedCorrectly = int.TryParse(valueString, out int parsedInt);

            if (!parsedCorrectly)
            {
                throw new ParameterParseException(valueString);
            }

            return parsedInt;
        }

        public static StreamDirection ToStreamDirection(this string valueString)
        {
            // Substring tests without trimming: "send/receive" holds both keys and gives
            // SendReceive, and "receiver" gives ReceiveOnly.
            var lower = valueString.ToLower(CultureInfo.InvariantCulture);

            var send = lower.Contains(ToInterpretAsSend);
            var receive = lower.Contains(ToInterpretAsReceive);

            if (send && receive)
            {
                return StreamDirection.SendReceive;
            }

            if (send)
            {
                return StreamDirection.SendOnly;
            }

            if (receive)
            {
                return StreamDirection.ReceiveOnly;
            }

            throw new ParameterParseException(valueString);
        }

        public static SipSettings.MaxCallDuration ToMaxCallDuration(this string valueString)
        {
            var trimmedLower = valueString.Trim().ToLower(CultureInfo.InvariantCulture);

            // Any text containing "inf", such as "Infinite", maps to a duration of 0. Otherwise
            // only a positive integer is accepted, so "0" and "-5" throw.
            if (trimmedLower.Contains(ToInterpretAsInfinity))
            {
                return new SipSettings.MaxCallDuration(0);
            }

            bool parsedCorrectly = int.TryParse(trimmedLower, out int parsedInt);

            if (parsedCorrectly && parsedInt > 0)
            {
                return new SipSettings.MaxCallDuration(parsedInt);
            }

            throw new ParameterParseException(valueString);
        }

        public static TransportMode ToTransportMode(this string valueString)
        {
            var lower = valueString.Trim().ToLower(CultureInfo.InvariantCulture);

            // UDP is checked first, so text naming both, such as "tcp/udp", gives Udp.
            if (lower.Contains(ToInterpretAsUdp))
            {
                return TransportMode.Udp;
            }

            if (lower.Contains(ToInterpretAsTcp))
            {
                return TransportMode.Tcp;
            }

            throw new ParameterParseException(valueString);
        }
    }
}
