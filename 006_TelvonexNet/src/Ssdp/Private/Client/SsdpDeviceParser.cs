/*
 * Turns one received SSDP packet into an SsdpDevice, or returns null when LOCATION is not an
 * absolute URI or CACHE-CONTROL carries no usable max-age. The optional headers DATE,
 * EXTERNALLOCATION, NTS, SERVER and ST are read leniently and left null or None when missing or
 * malformed. The device gets a connection handler holding the packet's source and destination
 * endpoints, the receiving subnet mask and the location URI. When an external location parses, the
 * handler also gets a second entry flagged as external.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using Telvonex.Core.Logging;
using Telvonex.Net.Ssdp.Private.Common;

namespace Telvonex.Net.Ssdp.Private.Client
{
    internal class SsdpDeviceParser
    {
        /// <summary>
        /// Case-sensitive match of a max-age directive: 'max-age = 1800' captures '1800'. The digit
        /// group may be empty, as in 'max-age=', and then fails the later int parse.
        /// </summary>
        private static readonly Regex CacheControlRegex = new Regex("max-age\\s*=\\s*([0-9]*)", RegexOptions.Compiled);

        public static SsdpDevice ParseDevice(SsdpPacket ssdpPacket, IPAddress receivingSubnetMask)
        {
            var dateHeader = TryParseDateHeaderValue(ssdpPacket);
            Uri locationUri;
            // A relative or unparseable location rejects the whole packet, because the primary
            // connection info is built from this URI.
            if (!Uri.TryCreate(ssdpPacket["LOCATION"], UriKind.Absolute, out locationUri))
            {
                return null;
            }

            var externalLocationUri = TryParseExternalLocation(ssdpPacket);

            // Max age is required; without it the packet is dropped even when LOCATION was valid.
            var cacheMaxAge = TryParseCacheControlHeaderValue(ssdpPacket);
            if (!cacheMaxAge.HasValue)
            {
                return null;
            }

            var connectionDataHandler = new SsdpConnectionDataHandler(new SsdpDeviceConnectionInfo(ssdpPacket.SourceIPEndPoint, ssdpPacket.DestinationIPEndPoint, receivingSubnetMask, locationUri));
            if (externalLocationUri != null)
            {
                connectionDataHandler.AddInfo(new SsdpDeviceConnectionInfo(ssdpPacket.SourceIPEndPoint, ssdpPacket.DestinationIPEndPoint, receivingSubnetMask, externalLocationUri, true));
            }

            // The current UTC time is passed alongside the parsed DATE value, which may be null.
            // USN is read through the indexer, while SERVER and ST go through TryGetHeaderValue.
            return new SsdpDevice(cacheMaxAge.Value, ssdpPacket.TryGetHeaderValue("SERVER"), ssdpPacket.TryGetHeaderValue("ST"), ssdpPacket["USN"], dateHeader, DateTime.UtcNow, connectionDataHandler, TryParseNotificationTypeHeaderValue(ssdpPacket));
        }

        private static Uri TryParseExternalLocation(SsdpPacket ssdpPacket)
        {
            var externalLocationValue = ssdpPacket.TryGetHeaderValue("EXTERNALLOCATION");
            if (!string.IsNullOrEmpty(externalLocationValue))
            {
                Uri externalLocation = null;
                // A relative or malformed value is treated as absent rather than rejecting the
                // packet.
                if (Uri.TryCreate(externalLocationValue, UriKind.Absolute, out externalLocation))
                {
                    return externalLocation;
                }
            }

            return null;
        }

        private static DateTime? TryParseDateHeaderValue(SsdpPacket ssdpPacket)
        {
            var getDataHeader = ssdpPacket.TryGetHeaderValue("DATE");

            if (!string.IsNullOrEmpty(getDataHeader))
            {
                var parsed = DateTime.MinValue;
                // The value must match SsdpConstants.DateTimeFormat exactly under the invariant
                // culture. Any other form yields null instead of failing the packet.
                if (DateTime.TryParseExact(getDataHeader, SsdpConstants.DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                {
                    return parsed;
                }
            }

            return null;
        }

        private static NotificationType TryParseNotificationTypeHeaderValue(SsdpPacket ssdpPacket)
        {
            var ntsValue = ssdpPacket.TryGetHeaderValue("NTS");
            if (string.IsNullOrEmpty(ntsValue))
            {
                return NotificationType.None;
            }

            // Matching is exact and case-sensitive: 'ssdp:alive' gives Announce and 'ssdp:byebye'
            // gives Leave. A missing header returns None silently, while an unknown value is
            // logged before returning None.
            switch (ntsValue)
            {
                case "ssdp:alive":
                    return NotificationType.Announce;
                case "ssdp:byebye":
                    return NotificationType.Leave;
                default:
                    Log.Error("Unknown notification type string: " + ntsValue);
                    return NotificationType.None;
            }
        }

        private static TimeSpan? TryParseCacheControlHeaderValue(SsdpPacket ssdpPacket)
        {
            var cacheControlValue = ssdpPacket["CACHE-CONTROL"];
            if (!string.IsNullOrEmpty(cacheControlValue))
            {
                var cacheControlMatch = CacheControlRegex.Match(cacheControlValue);
                int cacheMaxAgeValue;
                // Example: 'max-age=1800' parses to 1800 and becomes a 30-minute TimeSpan. A digit
                // string too large for int fails TryParse and yields null.
                if (cacheControlMatch.Success && int.TryParse(cacheControlMatch.Groups[1].Value, out cacheMaxAgeValue) && cacheMaxAgeValue < TimeSpan.MaxValue.TotalSeconds && cacheMaxAgeValue > TimeSpan.MinValue.TotalSeconds)
                {
                    return TimeSpan.FromSeconds(cacheMaxAgeValue);
                }
            }

            return null;
        }
    }
}
