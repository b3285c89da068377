/*
 * Converts between the SDP enums and the exact tokens used on SDP lines. The AsString extension
 * methods feed the ToString of each line class and the To* methods serve the parsers, so each pair
 * must stay inverse: a token produced by AsString must be accepted by the matching To* method.
 * Matching is ordinal and case-sensitive, so callers normalize case first where needed. An enum
 * value without a case makes AsString throw InvalidOperationException, and an unknown or
 * differently cased token makes a To* method throw ArgumentException.
 */
using System;

namespace MediaServer.Sdp
{
    public static class SdpStringBuilder
    {
        /// <summary>
        /// Only Internet has a token, so any other NetworkType value cannot be written out.
        /// </summary>
        public static string AsString(this NetworkType networkType)
        {
            switch (networkType)
            {
                case NetworkType.Internet:
                    return "IN";
                default:
                    throw new InvalidOperationException();
            }
        }

        public static string AsString(this AddressType addressType)
        {
            switch (addressType)
            {
                case AddressType.IP4:
                    return "IP4";
                case AddressType.IP6:
                    return "IP6";
                default:
                    throw new InvalidOperationException();
            }
        }

        public static string AsString(this BandwidthType bandwidthType)
        {
            switch (bandwidthType)
            {
                case BandwidthType.CT:
                    return "CT";
                case BandwidthType.AS:
                    return "AS";
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Media tokens are lower case, which is why the media-line parser lower-cases its input
        /// before calling ToMediaType.
        /// </summary>
        public static string AsString(this MediaType mediaType)
        {
            switch (mediaType)
            {
                case MediaType.Video:
                    return "video";
                case MediaType.Audio:
                    return "audio";
                case MediaType.Text:
                    return "text";
                case MediaType.Message:
                    return "message";
                case MediaType.Application:
                    return "application";
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// "Udp" is written with this exact casing; the media-line parser maps a parsed "udp" of
        /// any case to it.
        /// </summary>
        public static string AsString(this TransportProtocolType transportProtocol)
        {
            switch (transportProtocol)
            {
                case TransportProtocolType.Udp:
                    return "Udp";
                case TransportProtocolType.RtpAvp:
                    return "RTP/AVP";
                case TransportProtocolType.RtpSAvp:
                    return "RTP/SAVP";
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// The match is exact, so "in" or "IN " is rejected.
        /// </summary>
        public static NetworkType ToNetworkType(string network)
        {
            if (network == null)
            {
                throw new ArgumentNullException("network");
            }

            if (network == "IN")
            {
                return NetworkType.Internet;
            }

            throw new ArgumentException("network must contain IN");
        }

        /// <summary>
        /// IP6 is accepted here; the connection-line class rejects it afterwards.
        /// </summary>
        public static AddressType ToAddressType(string addressType)
        {
            if (addressType == null)
            {
                throw new ArgumentNullException("addressType");
            }

            switch (addressType)
            {
                case "IP4":
                    return AddressType.IP4;
                case "IP6":
                    return AddressType.IP6;
                default:
                    throw new ArgumentException("addressTypeString must be either IP4 or IP6");
            }
        }

        /// <summary>
        /// Used by the bandwidth parser, whose pattern already limits the text to AS or CT.
        /// </summary>
        public static BandwidthType ToBandwidthType(string bandwidthType)
        {
            if (bandwidthType == null)
            {
                throw new ArgumentNullException("bandwidthType");
            }

            switch (bandwidthType)
            {
                case "AS":
                    return BandwidthType.AS;
                case "CT":
                    return BandwidthType.CT;
                default:
                    throw new ArgumentException("bandwidthTypeString must be either AS or CT");
            }
        }

        public static MediaType ToMediaType(string mediaType)
        {
            if (mediaType == null)
            {
                throw new ArgumentNullException("mediaType");
            }

            switch (mediaType)
            {
                case "video":
                    return MediaType.Video;
                case "audio":
                    return MediaType.Audio;
                case "text":
                    return MediaType.Text;
                case "message":
                    return MediaType.Message;
                case "application":
                    return MediaType.Application;
                default:
                    throw new ArgumentException("mediaTypeString not supported");
            }
        }

        /// <summary>
        /// Expects "Udp" rather than "UDP", plus the upper-case RTP forms; a new protocol needs a
        /// case here and in AsString.
        /// </summary>
        public static TransportProtocolType ToTransportProtocolType(string transportProtocolType)
        {
            if (transportProtocolType == null)
            {
                throw new ArgumentNullException("transportProtocolType");
            }

            switch (transportProtocolType)
            {
                case "Udp":
                    return TransportProtocolType.Udp;
                case "RTP/AVP":
                    return TransportProtocolType.RtpAvp;
                case "RTP/SAVP":
                    return TransportProtocolType.RtpSAvp;
                default:
                    throw new ArgumentException("transportProtocolType not supported");
            }
        }
    }
}
