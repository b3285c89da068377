/*
 * Models the SDP media line as media type, port, transport protocol and format. Parsing maps the
 * text tokens to enums through the conversion helpers and ToString maps them back, so "m=video 0
 * RTP/AVP 96" round-trips. The port and format stay strings, and their setters reject null.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MediaServer.Sdp
{
    public class SdpMediaNameAddress : ICloneable
    {
        private MediaType mediaType;
        private string transportPort;
        private TransportProtocolType transportProtocol;
        private string mediaFormatDescription;

        /// <summary>
        /// Port and format stay null until set, and ToString then prints them as empty text.
        /// </summary>
        public SdpMediaNameAddress()
        {
        }

        public SdpMediaNameAddress(string line)
        {
            ParseSdpMediaNameAddress(line);
        }

        public MediaType MediaType
        {
            get { return mediaType; }
            set { mediaType = value; }
        }

        public string TransportPort
        {
            get { return transportPort; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                transportPort = value;
            }
        }

        public TransportProtocolType TransportProtocol
        {
            get { return transportProtocol; }
            set { transportProtocol = value; }
        }

        public string MediaFormatDescription
        {
            get { return mediaFormatDescription; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                mediaFormatDescription = value;
            }
        }

        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "m={0} {1} {2} {3}",
                MediaType.AsString(),
                TransportPort,
                TransportProtocol.AsString(),
                MediaFormatDescription);
        }

        /// <summary>
        /// Copies through the setters, so cloning an instance whose port or format is still null
        /// throws ArgumentNullException.
        /// </summary>
        public object Clone()
        {
            return new SdpMediaNameAddress
            {
                MediaType = this.MediaType,
                TransportPort = TransportPort,
                TransportProtocol = this.TransportProtocol,
                MediaFormatDescription = MediaFormatDescription
            };
        }

        private void ParseSdpMediaNameAddress(string line)
        {
            if (line == null)
            {
                throw new ArgumentNullException("line");
            }

            // Media type is lower-cased and protocol upper-cased before lookup ("Udp" is mapped to its
            // mixed-case form), so input case does not matter.
            line = Regex.Replace(line, @"^m=", string.Empty);

            // Four space-separated tokens matched from the first position; any later tokens are
            // ignored, so "video 0 RTP/AVP 96 97" keeps only 96 as the format.
            const string format = @"(?<Media>\S*) (?<Port>\S*) (?<Proto>\S*) (?<Fmt>\S*)";
            Match parsedMediaNameAndTransport = Regex.Match(line, format);

            if (!parsedMediaNameAndTransport.Success)
            {
                throw new ArgumentException("Invalid format", "line");
            }

            // Anything other than the five known media names, e.g. "data", makes ToMediaType throw
            // ArgumentException.
            MediaType = SdpStringBuilder.ToMediaType(
                parsedMediaNameAndTransport.Groups["Media"].Value.ToLower(CultureInfo.InvariantCulture));
            TransportPort = parsedMediaNameAndTransport.Groups["Port"].Value;
            string proto = parsedMediaNameAndTransport.Groups["Proto"].Value.ToUpper(CultureInfo.InvariantCulture);
            TransportProtocol = SdpStringBuilder.ToTransportProtocolType(
                proto == "UDP" ? "Udp" : proto);
            MediaFormatDescription = parsedMediaNameAndTransport.Groups["Fmt"].Value;
        }
    }
}
