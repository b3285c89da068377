/*
 * Describes a transport as a protocol with an optional tunnel it runs over, which forms a chain
 * from outermost to innermost, for example RTSP over HTTP over TCP. The static presets build a new
 * chain on each access, so they have to be compared with Equals, which walks both chains level by
 * level. GetHashCode hashes ToString, and equal chains render the same string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using MediaServer.MediaStreaming.RtspOverHttp;
using Telvonex.Core.Logging;

namespace MediaServer
{

    public class Transport
    {
        public Transport(TransportProtocol protocol) : this(protocol, null)
        {
        }

        public Transport(TransportProtocol protocol, Transport tunnel)
        {
            Protocol = protocol;
            Tunnel = tunnel;
        }

        public static Transport RtspOverHttpOverTcp
        {
            // Three levels: RTSP, carried through HTTP, carried through TCP.
            get { return new Transport(TransportProtocol.Rtsp, new Transport(TransportProtocol.Http, new Transport(TransportProtocol.Tcp))); }
        }

        public static Transport HttpOverTcp
        {
            get { return new Transport(TransportProtocol.Http, new Transport(TransportProtocol.Tcp)); }
        }

        public TransportProtocol Protocol { get; set; }

        public Transport Tunnel { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var other = obj as Transport;
            if (other == null)
            {
                return false;
            }

            if (Protocol != other.Protocol)
            {
                return false;
            }

            // A missing tunnel matches only another missing tunnel. Otherwise the rest of the
            // chain decides, and the inner Equals returns false when the other side has no tunnel.
            if (Tunnel == null)
            {
                if (other.Tunnel != null)
                {
                    return false;
                }
            }
            else
            {
                return Tunnel.Equals(other.Tunnel);
            }

            return true;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            var result = new StringBuilder();
            result.Append(ProtocolToString(Protocol));
            Transport tunnel = Tunnel;
            while (tunnel != null)
            {
                // Tunnel protocols print with the enum's own names while the head uses
                // ProtocolToString, so RtspOverHttpOverTcp prints as "RTSPoverHttpoverTcp".
                result.AppendFormat(CultureInfo.CurrentCulture, "over{0}", tunnel.Protocol);
                tunnel = tunnel.Tunnel;
            }
            return result.ToString();
        }

        private static string ProtocolToString(TransportProtocol protocol)
        {
            switch (protocol)
            {
                case TransportProtocol.Udp:
                    return "UDP";
                case TransportProtocol.Tcp:

                    return "TCP";
                case TransportProtocol.Http:
                    return "HTTP";
                case TransportProtocol.Https:
                    return "HTTPS";
                case TransportProtocol.Rtsp:
                    return "RTSP";
                case TransportProtocol.Rtsps:
                    return "RTSPS";
            }
            // Any other enum value, including an undefined one, yields "Unrecognized".
            return "Unrecognized";
        }
    }
}
